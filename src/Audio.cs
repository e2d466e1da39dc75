/*
 * Keeps one audio object alive across scene loads. Awake makes the first instance the shared one
 * and destroys any later copy. Start applies the saved mute settings to the two sources and stops
 * source if it is playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Audio : MonoBehaviour{
	public static Audio instance;
	public AudioSource source;
	public AudioSource source2;
	public AudioClip[] finishClip;
	public AudioClip[] bgAudio;
	public AudioClip[] swordClip;
	public AudioClip[] archerClip;
	public AudioClip[] deadClip;
	public AudioClip[] witchClip;

	void Awake(){
		if (instance == null) {
			//set this object don't destroy
			DontDestroyOnLoad (this.gameObject);
			instance = this;
		} else if(instance != this){
			Destroy(this.gameObject);
		}
	}

	void Start(){
		//update souce status
		if (PlayerPrefs.GetInt ("music") == 0) {
			source2.mute = false;
		} else if (PlayerPrefs.GetInt ("music") == 1) {
			source2.mute = true;
		}
		//check mute
		if (PlayerPrefs.GetInt ("sound") == 0) {
			source.mute = false;
		} else if (PlayerPrefs.GetInt ("sound") == 1) {
			source.mute = true;
		}
		//stop souce
		if(source.isPlaying){
			source.Stop();
		}
	}
}
