/*
 * Plays the game's music and sound effects from one persistent object, driven by static
 * AudioBridge events that it subscribes to in Awake and removes in OnDestroy. When another
 * AudioManager already exists, the new one destroys itself before it subscribes. Each frame, while
 * a tempo is set, it publishes beat and measure progress taken from the music playback time. It
 * also swaps in a queued loop clip once a non-looping intro ends by itself. manualStop tells a
 * requested pause or stop apart from an intro that simply finished, and savedTime with
 * useSavedTime lets a track resume from a stored position.
 */
using DG.Tweening;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource MusicSource;
    [SerializeField] private AudioSource SFXSource;

    [SerializeField] private float FadeInTime;
    [SerializeField] private float FadeOutTime;

    private float BPM;
    private int BeatsPerMeasure;
    private int sfxPoolIndex;
    private bool manualStop = true;
    private AudioClip nextLoop;

    public bool useSavedTime;
    private float savedTime;

    /// <summary>
    /// Records the current music position and clears useSavedTime, so the next track starts at zero
    /// until a caller sets the flag again to seek back here.
    /// </summary>
    public void SaveMusicTime()
    {
        savedTime = MusicSource.time;
        useSavedTime = false;
    }

    #region Initialization

    void Awake()
    {
        var audioManagers = FindObjectsByType<AudioManager>(FindObjectsSortMode.InstanceID);
        // The search includes this instance, so more than one result means an earlier manager
        // already exists and this one must go.
        if(audioManagers.Length > 1 || (audioManagers.Length == 1 && audioManagers[0] != this))
        {
            Destroy(gameObject);
            // The copy is only destroyed at the end of the frame, so it must not hear this
            // frame's music calls.
            return;
        }

        AudioBridge.PlayCurrentMusicEvent += PlayCurrentMusic;
        AudioBridge.PlayMusicEvent += PlayMusic;
        AudioBridge.PlayMusicWithIntroEvent += PlayMusicWithIntro;
        AudioBridge.PauseMusicEvent += PauseMusic;
        AudioBridge.StopMusicEvent += StopMusic;
        AudioBridge.PlaySFXEvent += PlaySFX;
        AudioBridge.PlayChanneledSFXEvent += PlayChanneledSFX;
    }

    void Start()
    {
        // Keeps the surviving manager and its subscriptions alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        AudioBridge.PlayCurrentMusicEvent -= PlayCurrentMusic;
        AudioBridge.PlayMusicEvent -= PlayMusic;
        AudioBridge.PlayMusicWithIntroEvent -= PlayMusicWithIntro;
        AudioBridge.PauseMusicEvent -= PauseMusic;
        AudioBridge.StopMusicEvent -= StopMusic;
        AudioBridge.PlaySFXEvent -= PlaySFX;
        AudioBridge.PlayChanneledSFXEvent -= PlayChanneledSFX;
    }

    #endregion

    void Update()
    {
        // A BPM of zero, the value before any track is set, skips this block and also avoids
        // dividing by zero. For example, at 130 BPM and 4 beats, one beat is about 0.4615 s and a
        // measure about 1.846 s; at 1.0 s the beat percent is about 0.167, the measure percent
        // about 0.542 and BeatNumber is 2.
        if (BPM != 0)
        {
            float secPerBeat = 60 / BPM;
            float measureTime = secPerBeat * BeatsPerMeasure;

            float secInBeat = MusicSource.time % secPerBeat;
            float secInMeasure = MusicSource.time % measureTime;

            AudioBridge.CurrentBeatPercent = secInBeat / secPerBeat;
            AudioBridge.CurrentMeasurePercent = secInMeasure / measureTime;
            AudioBridge.BeatNumber = Mathf.FloorToInt(MusicSource.time / secPerBeat);
        }

        // A paused source also reports not playing, so manualStop keeps a pause or stop from being
        // taken as the end of the intro.
        if(nextLoop != null && !MusicSource.isPlaying && !manualStop)
        {
            MusicSource.clip = nextLoop;
            nextLoop = null;

            MusicSource.loop = true;
            // If useSavedTime is still set, PlayCurrentMusic overrides this zero with the saved
            // position.
            MusicSource.time = 0;
            PlayCurrentMusic();
        }
    }

    private void PlayCurrentMusic()
    {
        // The flag is not cleared here, so every play keeps seeking to savedTime until a caller
        // resets it.
        if (useSavedTime)
        {
            MusicSource.time = savedTime;
        }
        MusicSource.Play();
        manualStop = false;
    }

    private void PlayMusic(AudioClip clip, float bpm, int beatsPerMesure)
    {
        // Drops any pending loop so that a previous intro's loop cannot replace this track later.
        nextLoop = null;

        MusicSource.clip = clip;
        MusicSource.loop = true;
        MusicSource.time = 0;

        BPM = bpm;
        BeatsPerMeasure = beatsPerMesure;

        // Kills a running fade, such as a fade-out whose completion would otherwise stop the new
        // track.
        MusicSource.DOKill();
        MusicSource.volume = 0;
        MusicSource.DOFade(1, FadeInTime);
        PlayCurrentMusic();
    }

    private void PlayMusicWithIntro(AudioClip intro, AudioClip loop, float bpm, int beatsPerMesure)
    {
        manualStop = false;

        MusicSource.clip = intro;
        // Not looping is what lets Update see the intro end and start nextLoop.
        MusicSource.loop = false;
        MusicSource.time = 0;

        BPM = bpm;
        BeatsPerMeasure = beatsPerMesure;

        MusicSource.DOKill();
        MusicSource.volume = 0;
        MusicSource.DOFade(1, FadeInTime);

        nextLoop = loop;
        PlayCurrentMusic();
    }

    private void PauseMusic()
    {
        manualStop = true;
        MusicSource.Pause();
    }

    private void StopMusic(bool fade)
    {
        manualStop = true;
        // DOKill before the fade stops a running fade-in from fighting the fade-out. The volume
        // stays at zero afterwards until PlayMusic or PlayMusicWithIntro resets it.
        if (MusicSource.isPlaying)
        {
            MusicSource.DOKill();
            if (fade)
            {
                MusicSource.DOFade(0, FadeOutTime).onComplete = () =>
                {
                    MusicSource.Stop();
                };
            }
            else
            {
                MusicSource.Stop();
            }
        }
        else
        {
            MusicSource.Stop();
        }
    }

    private void PlaySFX(AudioClip clip)
    {
        // One-shots overlap each other on the same source.
        SFXSource.PlayOneShot(clip);
    }

    private void PlayChanneledSFX(AudioClip clip)
    {
        // Replacing the clip restarts this channel, so each call cuts off the previous channeled
        // sound.
        SFXSource.clip = clip;
        SFXSource.time = 0;
        SFXSource.Play();
    }
}
