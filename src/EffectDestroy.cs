using UnityEngine;

public class EffectDestroy : MonoBehaviour
{
    ParticleSystem castleEff;
    // Use this for initialization
    void Awake()
    {
        castleEff = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (castleEff.gameObject.activeInHierarchy == true)
        {
            if (castleEff.isPlaying == false)
            {
                Time.timeScale = 0f;
                castleEff.gameObject.SetActive(false);
            }
        }
    }
}
