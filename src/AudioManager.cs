/*
 * Holds the game's audio sources in one singleton and keeps music and effect volumes in
 * PlayerPrefs under "MusicVolume" and "FxVolume". Awake applies the stored volumes at startup.
 * SetVolumeFX updates only the button, win and gameOver sources, so the other effect sources read
 * soundVolume just before each Play. The combo sound spawns a copy of a prefab each time, so
 * several combos can overlap.
 */
using UnityEngine;

public class AudioManager : SingletonMono<AudioManager>
{
    public AudioSource bgm, bgmIngame;
	public AudioSource button, win, gameOver, correct, wrong;

    public GameObject matchComboSound;
    public AudioSource matchSingleSound;
    public AudioSource clickCandy;
    public AudioSource starPopupSound;

    void Awake()
    {
        // With ignoreListenerPause set, both music sources keep playing while AudioListener.pause
        // is true.
        this.bgm.ignoreListenerPause = true;
        this.bgmIngame.ignoreListenerPause = true;
        this.UpdateVolume();
    }

    public float soundVolume
    {
        // The default of 1 must match the one in UpdateVolume, or a first launch shows one volume
        // and plays another.
        get { return PlayerPrefs.GetFloat("FxVolume", 1f); }   
    }

    public float musicVolume
    {
        get { return PlayerPrefs.GetFloat("MusicVolume", 0.6f); }
    }

	public void SetVolumeMusic (float value) 
	{
		PlayerPrefs.SetFloat("MusicVolume", value);	
        bgm.volume = value;
        bgmIngame.volume = value;
	}
    
	public void SetVolumeFX (float value)
	{
		// The value is saved first, so a later UpdateVolume or soundVolume read returns the same
		// number.
		PlayerPrefs.SetFloat("FxVolume", value);
		button.volume = value;
		win.volume = value;
		gameOver.volume = value; 
	}

	public void ButtonPlay ()
	{
        this.button.Play();
	}

	public void UpdateVolume ()
	{
		// On a first launch nothing is stored, so effects start at 1 and music at 0.6.
		SetVolumeFX (PlayerPrefs.GetFloat("FxVolume", 1f));
		SetVolumeMusic (PlayerPrefs.GetFloat("MusicVolume", 0.6f));
	}

    public void PlayCorrectSound()
    {
        this.correct.volume = soundVolume;
        this.correct.Play();
    }

    public void PlayWrongSound()
    {
        this.wrong.volume = soundVolume;
        this.wrong.Play();
    }

    public void PlayMatchSingleSound()
    {
        this.matchSingleSound.volume = soundVolume;
        this.matchSingleSound.Play();
    }

    public void PlayMatchComboSound()
    {
        // When effects are muted, no prefab copy is created at all.
        if (soundVolume == 0)
            return;
        
        GameObject obj = Object.Instantiate(matchComboSound);
        obj.GetComponent<AudioSource>().volume = soundVolume;
        obj.GetComponent<AudioSource>().Play();

        // Each copy removes itself after 3 seconds, so a clip longer than that is cut off.
        Object.Destroy(obj, 3f);
    }

    public void PlayClickCandySound()
    {
        this.clickCandy.volume = soundVolume;
        this.clickCandy.Play();
    }

    public void PlayStarPopupSound()
    {
        this.starPopupSound.volume = this.soundVolume;	
        this.starPopupSound.Play();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Runs only on resume, and clears a listener pause left over from the pause.
        if (pauseStatus == false && AudioListener.pause == true)
        {
            Debug.LogError("====> AudioListener.pause = true;");
            AudioListener.pause = false;
        }
    }
}
