/*
 * Plays background music, sound effects and voice-over through three AudioSource components that
 * Start adds to the singleton's GameObject, and keeps the on/off flags and volume levels in
 * PlayerPrefs. The static methods reach the players through _singleton, so every method except the
 * volume getters needs a MusicManager that has already started. FixedUpdate runs each physics
 * step. It turns the enabled flags and public volumes into internal volumes, then moves the music
 * volume through a small state machine that fades music out, swaps the clip and fades it back in,
 * or fades it to a stop. The Set*Volume methods and the enable properties write PlayerPrefs under
 * the same keys that Start reads back.
 */
using UnityEngine;

/// <summary>
/// Music Manager.
/// Handles all audio playback.
/// A manull created singleton.
/// </summary>
public class MusicManager : MonoBehaviour {

    /// <summary>
    /// Upper limits. The Set*Volume methods clamp to these, and Start falls back to them when no
    /// saved volume exists.
    /// </summary>
    public const float MAX_VOICE_VOL = 0.7f;
    public const float MAX_SOUND_VOL = 0.5f;
    public const float MAX_MUSIC_VOL = 0.4f;

    /// <summary>
    /// Target levels chosen by the player. FixedUpdate copies them into the internal volumes only
    /// while the matching enabled flag is on.
    /// </summary>
    public float musicVolume = 0.4f, soundVolume = 0.5f, voiceOverVolume = 0.7f;
    public float fadeSpeed = 1.0f;

    public AudioClip clickClip;
    public AudioClip clickBackClip;
    public AudioClip roamClip;
    public AudioClip slideUpClip;
    public AudioClip slideDownClip;
    public AudioClip biasClip;

    public AudioClip objectiveStartedClip;
    public AudioClip objectiveCompletedClip;

	public AudioClip[] PaperPickupSounds;
	public AudioClip[] PaperPlaceSounds;

	public AudioClip PaperReset;
	public AudioClip PaperSubmit;

	/// <summary>
	/// These are static, so they outlive any one instance. Start overwrites them only when a saved
	/// key exists; otherwise they keep their current value.
	/// </summary>
	public static bool musicEnabled = true, soundEnabled = true, voiceOverEnabled = true;
    /// <summary>
    /// Mirrors the effective sound volume and is refreshed every FixedUpdate, so it reads 0 while
    /// sound is disabled.
    /// </summary>
    public static float SoundEffectVolume;

    public float clickVolume = 0.33f;
    public float clickBackVolume = 0.33f;
    public float roamVolume = 0.33f;
    public float slideUpVolume = 0.33f;
    public float slideDownVolume = 0.33f;

    /// <summary>
    /// Idle means no music is handled. Playing means music is on, with an optional fade out or in.
    /// Stopping means music is fading to silence before Stop.
    /// </summary>
    private enum State { Idle, Playing, Stopping}

    private State _state;
    private AudioSource _musicPlayer, _soundFXPlayer, _voiceOverPlayer;
    /// <summary>
    /// Effective volumes: the public volume when enabled, 0 when disabled. Playback uses these
    /// values, not the public fields.
    /// </summary>
    private float _internalMusicVolume, _internalSoundVolume, _internalVoiceOverVolume;
    /// <summary>
    /// Read only inside the Playing state, where fade-out is checked before fade-in.
    /// </summary>
    private bool _fadingMusicOut, _fadingMusicIn;

    /// <summary>
    /// Clip that the fade-out hands to PlayMusic once the music volume reaches 0.
    /// </summary>
    private AudioClip _musicToChangeTo;

    private static MusicManager _singleton;

    public enum SoundEffectAction
    {
        None = 0,
        Interrupt = 1
    }

    // Use this for initialization
    void Start()
    {
        // Only the first instance to start becomes _singleton. The AudioSources below are still
        // added to the singleton's GameObject.
        if(_singleton == null)
        {
            _singleton = this;
        }

        _fadingMusicIn = false;
        _fadingMusicOut = false;

        _musicPlayer = _singleton.gameObject.AddComponent<AudioSource>();
        _soundFXPlayer = _singleton.gameObject.AddComponent<AudioSource>();
        _voiceOverPlayer = _singleton.gameObject.AddComponent<AudioSource>();

       
        //Just making sure player prefs were loaded correctly
        if (PlayerPrefs.HasKey("MusicOnOff"))
        {
            // A saved 0 means off and any other value means on. A missing key leaves the static
            // flag as it was.
            if (PlayerPrefs.GetInt("MusicOnOff") == 0)
            {
                musicEnabled = false;
                _musicPlayer.volume = 0;
            }
            else
            {
                musicEnabled = true;
            }
        }

        if (PlayerPrefs.HasKey("SoundOnOff"))
        {
            if (PlayerPrefs.GetInt("SoundOnOff") == 0)
            {
                soundEnabled = false;
            }
            else
            {
                soundEnabled = true;
            }
        }

		if (PlayerPrefs.HasKey("VoiceOnOff"))
		{
			if (PlayerPrefs.GetInt("VoiceOnOff") == 0)
			{
				voiceOverEnabled = false;
			}
			else
			{
				voiceOverEnabled = true;
			}
		}

        //Load current volume level options
        float loadedVoiceVolume = PlayerPrefs.GetFloat("VoiceOverVolume", -1);

        // GetFloat returns the -1 default when the key is missing, so any negative reading means
        // nothing was saved and the max constant is used. For example, a saved 0.3 gives
        // voiceOverVolume 0.3, and no key gives 0.7.
        if (loadedVoiceVolume >= 0.0f)
        {
            voiceOverVolume = loadedVoiceVolume;
        }
        else
        {
            voiceOverVolume = MAX_VOICE_VOL;
        }

        float loadedSoundVolume = PlayerPrefs.GetFloat("SoundVolume", -1);

        if (loadedSoundVolume >= 0.0f)
        {
            SoundEffectVolume = loadedSoundVolume;
        }
        else
        {
            SoundEffectVolume = MAX_SOUND_VOL;
        }

        // Also copied straight into the internal value, so effects played before the first
        // FixedUpdate already use it.
        soundVolume = _internalSoundVolume = SoundEffectVolume;

        float loadedMusicVolume = PlayerPrefs.GetFloat("MusicVolume", -1);

        if (loadedMusicVolume >= 0.0f)
        {
            musicVolume = loadedMusicVolume;
        }
        else
        {
            musicVolume = MAX_MUSIC_VOL;
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime gives the fixed step length, so every fade moves 0.2
    /// volume units per second.
    /// </summary>
    void FixedUpdate()
    {
        if (musicEnabled)
        {
            _singleton._internalMusicVolume = musicVolume;
        }
        else
        {
            _singleton._internalMusicVolume = 0;
        }

        if (soundEnabled)
        {
            _singleton._internalSoundVolume = soundVolume;
        }
        else
        {
            _internalSoundVolume = 0;
        }

        if (voiceOverEnabled)
        {
            _singleton._internalVoiceOverVolume = voiceOverVolume;
            // Voice volume is pushed to its source every step, so a toggle or volume change takes
            // effect mid-clip.
            _voiceOverPlayer.volume = voiceOverVolume;
        }
        else
        {
            _internalVoiceOverVolume = 0;
            _voiceOverPlayer.volume = 0;
        }

        SoundEffectVolume = _internalSoundVolume;


        switch (_state)
        {
            case State.Idle:
                break;
            case State.Playing:
                // Example: from 0.4 the volume drops 0.2 per second and reaches 0 after about 2
                // seconds. The queued clip then starts looping through PlayMusic and the fade-in
                // begins.
                if (_fadingMusicOut)
                {
                    if (_musicPlayer.volume <= 0)
                    {
                        _musicPlayer.volume = 0;
                        _fadingMusicIn = true;
                        _fadingMusicOut = false;
                        PlayMusic(_musicToChangeTo, true);
                    }
                    else
                    {
                        _musicPlayer.volume -= 0.2f * Time.deltaTime;
                    }
                }
                else if (_fadingMusicIn)
                {
                    // The fade-in stops at the internal target. If music is disabled that target
                    // is 0, so the fade ends on the first step.
                    if (_musicPlayer.volume >= _singleton._internalMusicVolume)
                    {
                        _fadingMusicIn = false;
                        _fadingMusicOut = false;
                        _musicPlayer.volume = _singleton._internalMusicVolume;
                    }
                    else
                    {
                        _musicPlayer.volume += 0.2f * Time.deltaTime;
                    }
                }
                else
                {
                    // With no fade running, the volume follows the internal target directly, so a
                    // change to musicVolume or musicEnabled applies on the next step.
                    if (_musicPlayer.volume < _singleton._internalMusicVolume)
                    {
                        _musicPlayer.volume = _singleton._internalMusicVolume;
                    }
                    else
                    {
                        _musicPlayer.volume = _singleton._internalMusicVolume;
                    }
                }

                break;
            case State.Stopping:
                // Once the volume reaches 0 the player is stopped and its volume restored to the
                // target, so the next PlayMusic is audible.
                if (_musicPlayer.volume > 0)
                {
                    _musicPlayer.volume -= 0.2f * Time.deltaTime;
                }
                else if (_musicPlayer.volume <= 0)
                {
                    _musicPlayer.Stop();
                    _state = State.Idle;
                    _musicPlayer.volume = _singleton._internalMusicVolume;
                }
                break;
        }
    }

    /// <summary>
    /// Starts the clip at once at the player's current volume and enters Playing; FixedUpdate then
    /// adjusts the volume. The fade-out also calls this once it reaches 0.
    /// </summary>
    public static void PlayMusic(AudioClip aClip, bool loop)
    {
        _singleton._musicPlayer.clip = aClip;
        _singleton._musicPlayer.loop = loop;
        _singleton._musicPlayer.Play();
        _singleton._state = State.Playing;
    }

    public static void Bias()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.biasClip, _singleton._internalSoundVolume);
    }

    /// <summary>
    /// Uses the clip slot and Play rather than PlayOneShot, so the loop keeps going until
    /// StopSoundEffect.
    /// </summary>
    public static void PlayLoopSoundEffect(AudioClip aClip)
    {
        _singleton._soundFXPlayer.loop = true;
        _singleton._soundFXPlayer.clip = aClip;
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.Play();
    }

    public static void PlaySoundEffect(AudioClip aClip)
    {
        PlaySoundEffect(aClip, 1.0f);
    }


    public static void PlaySoundEffect(AudioClip aClip, float volume)
    {
        PlaySoundEffect(aClip, SoundEffectAction.None, volume);
    }

    /// <summary>
    /// The scale multiplies the effective sound volume. For example, internal 0.5 and volume 0.5
    /// pass 0.25 to PlayOneShot, and with sound disabled the product is 0. Interrupt stops the
    /// effects source before the new one-shot starts.
    /// </summary>
    public static void PlaySoundEffect(AudioClip aClip, SoundEffectAction action, float volume)
    {
        if (action == SoundEffectAction.None)
        {
            //Leave blank until other actions necessary
        }
        else if (action == SoundEffectAction.Interrupt)
        {
            _singleton._soundFXPlayer.Stop();
        }

        _singleton._soundFXPlayer.PlayOneShot(aClip, (_singleton._internalSoundVolume * volume));
    }

    /// <summary>
    /// Only one voice-over plays at a time: a running clip is stopped and replaced.
    /// </summary>
    public static void PlayVoiceOver(AudioClip audioClip)
    {
        _singleton._voiceOverPlayer.volume = _singleton._internalVoiceOverVolume;

        if (_singleton._voiceOverPlayer.isPlaying)
        {
            _singleton._voiceOverPlayer.Stop();
        }

        _singleton._voiceOverPlayer.clip = audioClip;
        _singleton._voiceOverPlayer.Play();
    }

    public static bool VoiceOverPlaying()
    {
        return _singleton._voiceOverPlayer.isPlaying;
    }

    /// <summary>
    /// Plays at half the effective sound volume; for example, 0.5 gives a scale of 0.25.
    /// </summary>
    public static void ObjectiveFinished()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.objectiveCompletedClip, _singleton._internalSoundVolume/2);
    }

    /// <summary>
    /// The scale is the effective sound volume divided by 1.5; for example, 0.5 gives about 0.33.
    /// </summary>
    public static void ObjectiveStarted()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.objectiveStartedClip, _singleton._internalSoundVolume/1.5f);
    }

    /// <summary>
    /// Sets the source to the effective sound volume, then passes the fixed clickVolume as the
    /// one-shot scale. ClickBack, Roam, SlideUp and SlideDown follow the same pattern with their
    /// own volume fields.
    /// </summary>
    public static void Click()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.clickClip, _singleton.clickVolume);
    }

    public static void ClickBack()
    {

        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.clickBackClip, _singleton.clickBackVolume);
    }

    public static void Roam()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.roamClip, _singleton.roamVolume);
    }

    public static void SlideUp()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.slideUpClip, _singleton.slideUpVolume);
    }

    public static void SlideDown()
    {
        _singleton._soundFXPlayer.volume = _singleton._internalSoundVolume;
        _singleton._soundFXPlayer.PlayOneShot(_singleton.slideDownClip, _singleton.slideDownVolume);
    }


    /// <summary>
    /// Fades rather than cuts: FixedUpdate lowers the volume in the Stopping state and stops the
    /// player at 0.
    /// </summary>
    public static void StopMusic()
    {
        _singleton._state = State.Stopping;
    }

    /// <summary>
    /// Skips the fade; the player stops now and FixedUpdate leaves the music alone while Idle.
    /// </summary>
    public static void StopMusicImmediately()
    {
        _singleton._state = State.Idle;
        _singleton._musicPlayer.Stop();
    }

    /// <summary>
    /// Also resets the loop flag set by PlayLoopSoundEffect.
    /// </summary>
    public static void StopSoundEffect()
    {
        _singleton._soundFXPlayer.Stop();
        _singleton._soundFXPlayer.loop = false;
    }


    /// <summary>
    /// The setter saves 1 or 0 under MusicOnOff, the key Start reads; FixedUpdate then applies the
    /// change to the volume.
    /// </summary>
    public static bool MusicEnabled
    {
        get
        {
            return musicEnabled;
        }

        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("MusicOnOff", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MusicOnOff", 0);
            }
            musicEnabled = value;
        }
    }

    public static bool SoundEnabled
    {
        get
        {
            return soundEnabled;
        }

        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("SoundOnOff", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SoundOnOff", 0);
            }
            soundEnabled = value;
        }
    }

    /// <summary>
    /// Returns 0 when no MusicManager has started. The setters have no such check and need one.
    /// </summary>
    public static float GetMusicVolume()
    {
        if(_singleton != null)
        {
            return _singleton.musicVolume;
        }

        return 0;
    }

    /// <summary>
    /// Only the upper bound is clamped, so 0.9 is stored as 0.4. A negative value is stored as
    /// given and, on the next Start, reads as missing and becomes MAX_MUSIC_VOL.
    /// </summary>
    public static void SetMusicVolume(float volume)
    {
        if(volume > MAX_MUSIC_VOL)
        {
            volume = MAX_MUSIC_VOL;
        }

        PlayerPrefs.SetFloat("MusicVolume", volume);
        _singleton.musicVolume = volume;
    }

    public static float GetSoundVolume()
    {
        if (_singleton != null)
        {
            return _singleton.soundVolume;
        }

        return 0;
    }

    public static void SetSoundVolume(float volume)
    {
        if (volume > MAX_SOUND_VOL)
        {
            volume = MAX_SOUND_VOL;
        }

        PlayerPrefs.SetFloat("SoundVolume", volume);
        _singleton.soundVolume = volume;
    }

    public static float GetVoiceVolume()
    {
        if (_singleton != null)
        {
            return _singleton.voiceOverVolume;
        }

        return 0;
    }

    public static void SetVoiceVolume(float volume)
    {
        if (volume > MAX_VOICE_VOL)
        {
            volume = MAX_VOICE_VOL;
        }

        PlayerPrefs.SetFloat("VoiceOverVolume", volume);
        _singleton.voiceOverVolume = volume;
    }

    /// <summary>
    /// voiceOverEnabled has no property, so its flag and the VoiceOnOff key are written directly.
    /// </summary>
    public static void ResetAudio()
    {
        MusicEnabled = true;
        SoundEnabled = true;
        voiceOverEnabled = true;
        PlayerPrefs.SetInt("VoiceOnOff", 1);
        SetVoiceVolume(MAX_VOICE_VOL);
        SetSoundVolume(MAX_SOUND_VOL);
        SetMusicVolume(MAX_MUSIC_VOL);
    }

    /// <summary>
    /// Queues the clip and starts a fade-out. From Idle the volume is set to 0, so the next step's
    /// fade-out branch starts the new clip at once and fades it in.
    /// </summary>
    public static void ChangeMusic(AudioClip musicToPlay)
    {
        _singleton._musicToChangeTo = musicToPlay;
        _singleton._fadingMusicOut = true;
        //the fade is run in the Playing state; with no music on there is nothing to fade out
        if (_singleton._state == State.Idle)
            _singleton._musicPlayer.volume = 0;
        _singleton._state = State.Playing;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the choice is 0, 1 or 2 and the
    /// array needs at least three clips.
    /// </summary>
    public static void PlayRandomPickupSound()
    {
        int soundChoice = Random.Range(0, 3);
        if (soundChoice == 0)
        {
            PlaySoundEffect(_singleton.PaperPickupSounds[0]);
        }
        else if (soundChoice == 1)
        {
            PlaySoundEffect(_singleton.PaperPickupSounds[1]);
        }
        else if (soundChoice == 2)
        {
            PlaySoundEffect(_singleton.PaperPickupSounds[2]);

        }
    }

    /// <summary>
    /// Same choice of 0 to 2 as the pickup sound, so PaperPlaceSounds also needs at least three
    /// clips.
    /// </summary>
    public static void PlayRandomPlaceSound()
    {
        int soundChoice = Random.Range(0, 3);
        if (soundChoice == 0)
        {
            PlaySoundEffect(_singleton.PaperPlaceSounds[0]);
        }
        else if (soundChoice == 1)
        {
            PlaySoundEffect(_singleton.PaperPlaceSounds[1]);
        }
        else if (soundChoice == 2)
        {
            PlaySoundEffect(_singleton.PaperPlaceSounds[2]);

        }
    }

	public static void PlaySubmitSound()
	{
		PlaySoundEffect(_singleton.PaperSubmit);
	}

	public static void PlayResetSound()
	{
		PlaySoundEffect(_singleton.PaperReset);
	}

	/// <summary>
	/// Sets the volume to 0 and flags a fade-out. In the Playing state, the next step therefore
	/// restarts _musicToChangeTo at once and fades it in.
	/// </summary>
	public static void StopMusicFade()
    {
        _singleton._musicPlayer.volume = 0;
        _singleton._fadingMusicOut = true;
    }

}
