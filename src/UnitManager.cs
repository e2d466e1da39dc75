/*
 * Holds unit sprite sets and a level; the last instance to wake becomes the static instance, and
 * ChangeUnitType gives its own Image a random sprite from unitSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitManager : MonoBehaviour
{
    public static UnitManager instance;
    Image spr;
    public Sprite[] unitSprite;
    public Sprite[] archerSprite;
    public Sprite[] swordSprite;
    public Sprite[] witchSprite;
    [HideInInspector]
    public int unitLevel;
    void Awake()
    {
        instance = this;
        spr = GetComponent<Image>();
    }
    public void ChangeUnitType()
    {
        spr.sprite = unitSprite[Random.Range(0, unitSprite.Length)];
    }
}
