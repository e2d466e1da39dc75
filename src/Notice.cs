/*
 * Complete shows noticeComplete, then hides the object this component is on.
 */
using UnityEngine;

public class Notice : MonoBehaviour
{

    public GameObject noticeComplete;

	//common code
    void Complete()
    {
        noticeComplete.SetActive(true);
        gameObject.SetActive(false);
    }

}
