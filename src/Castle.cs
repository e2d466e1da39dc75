/*
 * Places the castle at the screen's left edge and vertical middle, sets its health from the saved
 * castle upgrade level, and flags the game finished once health drops to zero.
 */
using UnityEngine;

public class Castle : MonoBehaviour
{
    public static Castle instance;
    public float health = 1f;
    public bool finish;

    // Use this for initialization
    void Start()
    {
        transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0)).y, 0f);
        instance = this;

        // An unsaved castlelevel reads as 0, so castleHp must have an entry for every level from 0
        // to 9.
        health = GameManager.instance.castleHp[PlayerPrefs.GetInt("castlelevel")];
    }

    // Update is called once per frame
    void Update()
    {
        if (health <= 0)
        {
            GameManager.instance.gameFinish = true;
        }
    }
}
