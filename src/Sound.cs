/*
 * Holds the per-clip settings edited in the Inspector, plus the runtime state of the one
 * AudioSource that AudioManager assigns through SetSourceAndEtc. Every playback method checks that
 * source first and only logs when it is missing. The class tracks its own loaded and paused flags,
 * since an AudioSource reports a paused clip as not playing. Play adds a random spread to volume
 * and pitch on each call.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{
    public string Name;
    public AudioClip Clip;
    public AudioMixerGroup MyAudioMixerGroup;
    [Range(0f, 1f)]
    public float Volume = 1f;
    [Range(0.1f, 1.9f)]
    public float Pitch = 1f;
    /// <summary>
    /// Full width of the random spread as a fraction: 0.1 lets Play vary volume by up to 5% either
    /// way, and RandomPitch below does the same for pitch.
    /// </summary>
    [Range(0f, 0.5f)]
    public float RandomVolume = 0.1f;
    [Range(0f, 0.5f)]
    public float RandomPitch = 0.1f;

    public bool Loop;
    public bool DoNotLoadOnInit;
    /// <summary>
    /// Read by AudioManager.PauseOrResumeAllSounds when the game pauses.
    /// </summary>
    public bool ShouldPauseOnGamePause;

    /// <summary>
    /// Set by preload, by LoadSound and by every play method; cleared by UnloadSound.
    /// </summary>
    private bool hasBeenLoaded;
    private bool isSoundPaused;
    private AudioSource source;
    /// <summary>
    /// Time.time of the last play call; AudioManager restarts the entry with the smallest value
    /// when every entry of a name is busy.
    /// </summary>
    private float lastPlayedTime;


    public void SetSourceAndEtc(AudioSource inSource)
    {
        source = inSource;
        source.clip = Clip;
        // Without a group, the source keeps its default output.
        if (MyAudioMixerGroup != null)
        {
            source.outputAudioMixerGroup = MyAudioMixerGroup;
        }
        // With playOnAwake off, the new source stays silent until Play is called.
        source.playOnAwake = false;
        source.volume = Volume;
        source.pitch = Pitch;
    }

    public void SetIsLoadedFromPreLoadAudioData()
    {
        if (Clip == null)
        {
            Debug.Log("clip is null");
            return;
        }

        // Clips marked to preload have their data loaded with the scene, so they count as loaded
        // already.
        if (Clip.preloadAudioData)
        {
            hasBeenLoaded = true;
        }
        else
        {
            hasBeenLoaded = false;
        }
    }

    public bool IsPlaying()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return false;
        }

        return source.isPlaying;
    }

    public bool IsPlayingOrPaused()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return false;
        }

        // Returns true while playing; otherwise it falls back to the tracked paused flag.
        if (source.isPlaying)
        {
            return source.isPlaying;
        }

        return isSoundPaused;
    }

    public bool IsPaused()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return false;
        }

        return isSoundPaused;
    }

    public bool IsLoaded => hasBeenLoaded;
    public float LastPlayedTime => lastPlayedTime;

    public void LoadSound()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        source.clip.LoadAudioData();
        hasBeenLoaded = true;
    }

    public void UnloadSound()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        if (source.clip == null)
        {
            Debug.Log("Source.clip is null");
            return;
        }

        source.clip.UnloadAudioData();
        hasBeenLoaded = false;
    }

    public void Play()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        if (source.clip == null)
        {
            Debug.Log("Source.clip is null");
            return;
        }

        // E.g. Volume 0.8 and RandomVolume 0.1: the factor lies between 0.95 and 1.05, so the
        // source plays between 0.76 and 0.84; pitch is spread the same way.
        source.volume = Volume * (1 + Random.Range(-RandomVolume / 2f, RandomVolume / 2f));
        source.pitch = Pitch * (1 + Random.Range(-RandomPitch / 2f, RandomPitch / 2f));
        source.loop = Loop;
        lastPlayedTime = Time.time;
        source.Play();
        hasBeenLoaded = true;
    }

    /// <summary>
    /// Fires the clip without the random spread and without setting loop; PlayOneShot layers over
    /// whatever the source is already playing.
    /// </summary>
    public void PlayOneShot()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        if (source.clip == null)
        {
            Debug.Log("Source.clip is null");
            return;
        }

        source.volume = Volume;
        source.pitch = Pitch;
        lastPlayedTime = Time.time;
        hasBeenLoaded = true;
        source.PlayOneShot(source.clip);
    }

    /// <summary>
    /// Plays at exactly the volume and pitch given, skipping the random spread.
    /// </summary>
    public void Play(float inVolume, float inPitch = 1f)
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        if (source.clip == null)
        {
            Debug.Log("Source.clip is null");
            return;
        }

        source.volume = inVolume;
        source.pitch = inPitch;
        source.loop = Loop;
        lastPlayedTime = Time.time;
        hasBeenLoaded = true;
        source.Play();
    }

    public void Stop()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        source.Stop();

        if (isSoundPaused)
        {
            isSoundPaused = false;
        }
    }

    public void Pause()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        // Only a playing source is paused, so the paused flag never marks a stopped sound.
        if (source.isPlaying)
        {
            source.Pause();
            isSoundPaused = true;
        }
    }

    public void UnPause()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        // The flag is cleared even when nothing was paused.
        source.UnPause();
        isSoundPaused = false;
    }

    /// <summary>
    /// Stops at once, then puts back the source volume read beforehand, so the volume is the same
    /// after the stop as before.
    /// </summary>
    public void FadeOut(float fadeTime)
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        float tempStartingVolume = source.volume;
        this.Stop();
        source.volume = tempStartingVolume;
    }

    /// <summary>
    /// Returns the source's current volume, which includes any random spread or fade rather than
    /// the Volume field; returns 0 when there is no source.
    /// </summary>
    public float GetVolume()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return 0;
        }

        return source.volume;
    }

    public float GetPitch()
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return 0;
        }

        return source.pitch;
    }

    public void SetVolume(float inVolume)
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        source.volume = inVolume;
    }

    public void SetPitch(float inPitch)
    {
        if (source == null)
        {
            Debug.Log("Source is null");
            return;
        }

        source.pitch = inPitch;
    }
}
