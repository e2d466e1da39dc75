/*
 * Caches its RectTransform on Awake and logs the screen height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleBackground : MonoBehaviour
{
    private RectTransform rt;
    // Use this for initialization
    void Awake()
    {
        rt = GetComponent<RectTransform>();
        print(Screen.height);
    }
}
