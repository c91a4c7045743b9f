using System;
using UnityEngine;

/// <summary>
/// Static link between the scripts and the AudioManager: calls load their clips and raise the
/// events the AudioManager subscribes to.
/// </summary>
public static class AudioBridge
{
    public static event Action PlayCurrentMusicEvent;
    public static event Action<AudioClip, float, int> PlayMusicEvent;
    public static event Action<AudioClip, AudioClip, float, int> PlayMusicWithIntroEvent;
    public static event Action PauseMusicEvent;
    public static event Action<bool> StopMusicEvent;
    public static event Action<AudioClip> PlaySFXEvent;
    public static event Action<AudioClip> PlayChanneledSFXEvent;

    /// <summary>
    /// Beat values written by the AudioManager each frame while a track plays.
    /// </summary>
    public static float CurrentBeatPercent, CurrentMeasurePercent;
    public static int BeatNumber;

    public static void PlayMusic(string path, float bpm, int beatsPerMeasure = 4)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        PlayMusicEvent?.Invoke(clip, bpm, beatsPerMeasure);
    }

    /// <summary>
    /// Plays the intro once, then the loop.
    /// </summary>
    public static void PlayMusicWithIntro(string intro, string loop, float bpm, int beatsPerMeasure = 4)
    {
        AudioClip introClip = Resources.Load<AudioClip>(intro);
        AudioClip loopClip = Resources.Load<AudioClip>(loop);
        PlayMusicWithIntroEvent?.Invoke(introClip, loopClip, bpm, beatsPerMeasure);
    }

    public static void StopMusic(bool fade)
    {
        StopMusicEvent?.Invoke(fade);
    }

    public static void PlaySFX(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        PlaySFXEvent?.Invoke(clip);
    }
}
