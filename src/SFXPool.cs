/*
 * Deactivates its GameObject once its audio source has a clip that is no longer playing.
 */
using UnityEngine;

public class SFXPool : MonoBehaviour {

    [SerializeField]
    private AudioSource m_AudioSource;

	void Start () {
		
	}
	
	void Update () {
        if (m_AudioSource.clip != null && m_AudioSource.isPlaying == false)
        {
            gameObject.SetActive(false);
        }
	}
}
