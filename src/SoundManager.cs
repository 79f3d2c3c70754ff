/*
 * Plays looping background music and fish sound effects on this object's one AudioSource; self is
 * set in Awake as a shared instance, so other scripts can use it from their own Start. The effects
 * use PlayOneShot, so they overlay the music and follow the same volume.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioClip backSound;
    public AudioClip fishJump;
    public AudioClip fishRush;
    public static SoundManager self;

	// Use this for initialization
	void Awake () {
        self = this;
	}

    public void setVolum()
    {
        // Muting sets the volume to 1 or 0 and does not stop playback.
        if (PlayerData.self.musicOn == true)
            audio.volume = 1;
        else
            audio.volume = 0;
    }

    public void playBackSound()
    {
        audio.clip = backSound;
        audio.loop = true;
        audio.Play();
    }

    public void pauseBackSound()
    {
        audio.Pause();
    }

    public void stopBackSound()
    {
        audio.Stop();
    }

    public void continueBackSound()
    {
    }

    public void playFishJump()
    {
        audio.PlayOneShot(fishJump);
    }

    public void playFishRush()
    {
        audio.PlayOneShot(fishRush);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
