/*
 * Plays background music by crossfading between two AudioSources on this object, and plays
 * one-shot sound effects through an AudioSource on its first child. A single instance survives
 * scene loads. Scene build index 0 draws from audioClipsStart and every other scene from
 * audioClipsPlay. ChooseMusic picks a random clip index and PlayMusic fades the current source out
 * while the other source fades in with that clip. A once-per-second Timer coroutine counts
 * playNextTimer down and starts a new song when the count runs out or the current source stops.
 * OnEnable and OnDisable keep that coroutine in step with the component's active state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class AudioControllerMy : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own GameObject.
    /// </summary>
    public static AudioControllerMy info;

    public AudioClip[] audioClipsStart, audioClipsPlay;
    /// <summary>
    /// At least two components are needed, since PlayMusic alternates between index 0 and 1.
    /// </summary>
    private AudioSource[] audioSources;
    /// <summary>
    /// audioSourcePlaying is the index (0 or 1) of the source that is audible now. clipPlaying
    /// indexes whichever clip array the active scene selects.
    /// </summary>
    private int audioSourcePlaying, clipPlaying;
    private Coroutine TimeCounter, FadingInR, FadingOutR;
    public AudioClip[] effects;
    private AudioSource effectAudios;
    public float maxMusicVolume = 1f, fadeInRate = 0.5f, fadeOutRate = 0.25f;
    /// <summary>
    /// Read in Awake to decide whether the song timer runs at all; PlayMusic then overwrites it
    /// with a random countdown in seconds.
    /// </summary>
    public int playNextTimer = 100;
    private bool fadeDisabled, timerDisabled;

    void Awake()
    {
        if(info == null)
        {
            DontDestroyOnLoad(gameObject);
            info = this;
        }
        else if(info != this)
        {
            Destroy(gameObject);
        }
        audioSources = GetComponents<AudioSource>(); 
        effectAudios = transform.GetChild(0).GetComponent<AudioSource>();
        // With both rates at zero, PlayMusic stops and starts sources directly instead of running
        // fade coroutines.
        if (fadeInRate == 0 && fadeOutRate == 0)
            fadeDisabled = true;
        // A zero timer means no automatic song change, so both sources loop their clip instead.
        if (playNextTimer == 0)
        {
            timerDisabled = true;
            audioSources[0].loop = true;
            audioSources[1].loop = true;
        }
    }

    void Start () {

        TurnMusicOn(GameManagerMy.info.musicOn);
    }

    public void TurnMusicOn(bool on)
    {
        if (on)
        {
            PlayMusic();
        }
        else
        {
            for(int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i].Pause();
            }
        }
    }

    public void ChooseMusic(float delay)
    {
        if(delay > 0)
        {
            StartCoroutine(WaitBeforeChange(delay));
            return;
        }
        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            // Subtracting 0.01 keeps the floored value below Length; with 3 clips the range is 0
            // to 2.99, giving index 0, 1 or 2.
            clipPlaying = Mathf.FloorToInt(Random.Range(0f, audioClipsStart.Length - 0.01f));
        }
        else
        {
            clipPlaying = Mathf.FloorToInt(Random.Range(0f, audioClipsPlay.Length - 0.01f));
        }
        PlayMusic();
    }

    /// <summary>
    /// Defers ChooseMusic by delay seconds, then re-enters it with 0 so the immediate path runs.
    /// </summary>
    IEnumerator WaitBeforeChange(float delay)
    {
        yield return new WaitForSeconds(delay);
        ChooseMusic(0);
    }

    public void PlayMusic()
    {
        if (!GameManagerMy.info.musicOn)
        {
            return;
        }
        // Fades out the source that was playing before the swap; a previous fade-out is stopped
        // first so two coroutines never fight over volumes.
        if (!fadeDisabled)
        {
            if (FadingOutR != null)
            {
                StopCoroutine(FadingOutR);
            }
            FadingOutR = StartCoroutine(FadeOut(audioSources[audioSourcePlaying]));
        }
        else
        {
            audioSources[audioSourcePlaying].Stop();
        }
        // Toggles to the other source, so the new clip starts on a silent source while the old one
        // fades.
        if (audioSourcePlaying == 0)
        {
            audioSourcePlaying = 1;
        }
        else
        {
            audioSourcePlaying = 0;
        }
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            audioSources[audioSourcePlaying].clip = audioClipsStart[clipPlaying];
        }
        else
        {
            audioSources[audioSourcePlaying].clip = audioClipsPlay[clipPlaying];
        }
        audioSources[audioSourcePlaying].Play();
        if (!fadeDisabled)
        {
            if (FadingInR != null)
            {
                StopCoroutine(FadingInR);
            }
            FadingInR = StartCoroutine(FadeIn(audioSources[audioSourcePlaying]));
        }
        // The int overload excludes the upper bound, so each song gets 60 to 119 timer ticks.
        playNextTimer = Random.Range(60, 120);
        if (!timerDisabled && TimeCounter == null)
        {
            TimeCounter = StartCoroutine(Timer());
        }
        Debug.Log("New Song Started !!");
    }

    IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // A source that stopped early (end of a non-looping clip) triggers an immediate change
            // instead of waiting for the countdown.
            if (!audioSources[audioSourcePlaying].isPlaying)
            {
                playNextTimer = 0;
                ChooseMusic(0);
            }
            else if (playNextTimer > 0)
            {
                playNextTimer--;
            }
            // Also reached with playNextTimer still 0 when PlayMusic returned early because music
            // is off, so ChooseMusic is retried each second.
            if (playNextTimer <= 0)
            {
                playNextTimer = 0;
                ChooseMusic(0);
            }
        }
    }

    IEnumerator FadeIn(AudioSource audi)
    {
        while (audi.volume < 0.9f)
        {
            // Each frame moves volume a fraction (rate × deltaTime) of the remaining gap. The
            // approach slows near the target, so the loop exits at 0.9 and snaps to
            // maxMusicVolume.
            audi.volume = Mathf.Lerp(audi.volume, maxMusicVolume, fadeInRate * Time.deltaTime);
            yield return null;
        }
        audi.volume = maxMusicVolume;
    }

    IEnumerator FadeOut(AudioSource audi)
    {
        while(audi.volume > 0.1f)
        {
            audi.volume = Mathf.Lerp(audi.volume, 0, fadeOutRate * Time.deltaTime);
            yield return null;
        }
        audi.volume = 0;
        audi.Stop();
    }

    /// <summary>
    /// Unlike TurnMusicOn, turning off pauses only the current source, leaving a fading-out source
    /// untouched.
    /// </summary>
    public void EnableMusic(bool on)
    {
        if (on)
        {
            PlayMusic();
        }
        else
        {
            audioSources[audioSourcePlaying].Pause();
        }
    }

    public void PlayEffect(int effect)
    {
        if (!GameManagerMy.info.sfxOn)
        {
            return;
        }
        // effect indexes the effects array and is not range-checked here.
        effectAudios.clip = effects[effect];
        effectAudios.Play();
    }

    void OnEnable()
    {
        if (!timerDisabled && TimeCounter == null)
        {
            TimeCounter = StartCoroutine(Timer());
        }
    }

    /// <summary>
    /// Stopped coroutines cannot resume, so the handle is cleared and OnEnable starts a fresh
    /// Timer.
    /// </summary>
    void OnDisable()
    {
        if (TimeCounter != null)
        {
            StopCoroutine(TimeCounter);
            TimeCounter = null;
        }
    }
}
