/*
 * Shows a paused two-page tutorial while the saved "Tutorial" flag is 0, which is PlayerPrefs'
 * default for a missing key, and otherwise hides itself. Next moves to page two and swaps the next
 * button for skip. Skip saves the flag as 1, restores time and hides the panel.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
   public GameObject tut1;
   public GameObject tut2;
   public GameObject next;
   public GameObject skip;
   void Start()
   {
       if (PlayerPrefs.GetInt("Tutorial") == 0)
       {
           Time.timeScale = 0;
           tut1.SetActive(true);
           tut2.SetActive(false);
           next.SetActive(true);
           skip.SetActive(false);
       }
       else
       {
           this.gameObject.SetActive(false);
       }
   }
   void Update()
   {

   }
   public void Next ()
   {
       tut1.SetActive(false);
       tut2.SetActive(true);
       next.SetActive(false);
       skip.SetActive(true);
   }
   public void Skip ()
   {
       PlayerPrefs.SetInt("Tutorial", 1);
	   Time.timeScale = 1;
       this.gameObject.SetActive(false);
   }
}   
