/*
 * Plays background music through one static AudioSource, found on this object in Awake. Also plays
 * one-shot sounds loaded by name from Resources/Sound. ChangeMusic, Pause and Continue need Awake
 * to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {
    static AudioSource audiosource;
    void Awake()
    {
        audiosource = transform.GetComponent<AudioSource>();
    }

   

    // Update is called once per frame
    void Update () {
	}
    public static void ChangeMusic(string name)
    {
        AudioClip msound = Resources.Load("Sound/" + name) as AudioClip;
        // A missing clip leaves the current music playing. A found clip starts after a one-second
        // delay.
        if(msound)
        {
            audiosource.clip = msound;
            audiosource.PlayDelayed(1);
        }
        
    }

    public static void PlaySound(string name)
    {
        AudioClip msound = Resources.Load("Sound/" + name) as AudioClip;
        // PlayClipAtPoint creates a temporary source at the origin.
        AudioSource.PlayClipAtPoint(msound, Vector3.zero);
    }
	public static void PlaySound(string name,float volume)
	{
		AudioClip msound = Resources.Load("Sound/" + name) as AudioClip;
		AudioSource.PlayClipAtPoint(msound, Vector3.zero,volume);
	}


    public static void Stop()
    {
        // Stop does nothing if the source is not set.
        if(audiosource)
        {
            audiosource.Stop();
        }
    }
    public static void Pause()
    {
        audiosource.Pause();
    }
    public static void Continue()
    {
        audiosource.Play();
    }
}
