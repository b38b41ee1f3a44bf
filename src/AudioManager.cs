/*
 * Owns one AudioSource per configured Sound and lets the rest of the game play, pause, stop, fade,
 * load and retune them by name through the static Instance. Start builds a child GameObject for
 * each entry and hands its new AudioSource to that Sound. It then fills a name table whose entries
 * point back into the sounds array. Every by-name method scans that table, so calls made before
 * Start find nothing. Several entries may share a name: PlaySound treats them as a pool and
 * PlayRandomSoundFromGroup as a group. Mixer-wide volume and pitch go through exposed AudioMixer
 * parameters, and most methods return at once while AudioIsOff is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    /// <summary>
    /// GetFloat and SetFloat in this class address the mixer by exposed parameter name, so each
    /// name used below has to be exposed on this mixer for the call to have any effect.
    /// </summary>
    public AudioMixer MainMixer;
    public AudioMixerGroup MasterMixerGroup;
    public AudioMixerGroup SoundEffectsGroup;
    public AudioMixerGroup BackgroundMusicGroup;

    /// <summary>
    /// When set, the by-name methods return without doing anything; StopAllSoundsOptPaused,
    /// PauseOrResumeAllSounds and the mixer setters ignore it.
    /// </summary>
    public bool AudioIsOff;

    private PersistenceManager persistanceManager;

    /// <summary>
    /// Set in the Inspector; Start gives each entry its own AudioSource, so this order is the order
    /// of the child objects and of the indices stored in activeSounds.
    /// </summary>
    [SerializeField] private Sound[] sounds;
    /// <summary>
    /// Name-to-index table rebuilt by Start; entry k holds the name of sounds[k] and the index k,
    /// so a shared name appears once per entry.
    /// </summary>
    [SerializeField] private ActiveSounds[] activeSounds;
    /// <summary>
    /// Number of filled table entries; zero until Start runs, so every by-name lookup before then
    /// matches nothing.
    /// </summary>
    private int activeSoundsCount;

    public bool SimulateScreenChange;

    void Awake()
    {
        // The last instance to wake wins. The script execution order wakes this before the
        // scripts that read Instance in their Awake; the others read it in Start.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Sized to the sounds array because LoadSoundsAndFillArray adds exactly one entry per
        // sound.
        activeSounds = new ActiveSounds[sounds.Length];

        for (int i = 0; i < sounds.Length; i++)
        {
            // Child names carry the index and the Sound name, e.g. Sound_3_Coin for sounds[3], so
            // each source can be told apart in the hierarchy.
            GameObject soundgo = new GameObject("Sound_" + i + "_" + sounds[i].Name);
            soundgo.transform.SetParent(transform);
            sounds[i].SetSourceAndEtc(soundgo.AddComponent<AudioSource>());
            // Clips flagged to preload are marked loaded here, so the load step below does not
            // load them again.
            sounds[i].SetIsLoadedFromPreLoadAudioData();
        }

        // Runs after every source exists, because Sound.LoadSound returns early when its source is
        // null.
        LoadSoundsAndFillArray();

        // Read in Start rather than Awake, since every Awake has run by the time any Start runs.
        persistanceManager = PersistenceManager.Instance;

        // The stored music and effects settings are cut to whole numbers before being applied.
        SetMasterVolume(1);
        SetBackgroundMusicVolume((int)persistanceManager.LoadMusicVolume());
        SetSoundEffectsVolume((int)persistanceManager.LoadSoundFXVolume());

        // Pitch parameters are reset to the default of 1 rather than loaded from storage.
        SetMasterPitch();
        SetBackgroundMusicPitch();
        SetSoundEffectsPitch();
    }

    public void RestartGame()
    {
        // Fades run as coroutines on this object; stopping them first keeps one from writing a
        // volume after the reset below.
        StopAllCoroutines();
        // Paused sounds are stopped as well, so none can be resumed into the new game.
        StopAllSoundsOptPaused(true);
        // Restores the source volume of the first BackgroundMusic entry, which a fade-out may have
        // left near zero; this step is skipped while AudioIsOff is set.
        AdjustVolume("BackgroundMusic", 1f);
    }

    public float GetMasterVolume()
    {
        float vol;
        MainMixer.GetFloat("MasterVolume", out vol);

        return vol;
    }

    public float GetBackgroundMusicVolume()
    {
        float vol;
        MainMixer.GetFloat("BackgroundMusicVolume", out vol);

        return vol;
    }

    public float GetSoundEffectsVolume()
    {
        float vol;
        
        MainMixer.GetFloat("SoundEffectsVolume", out vol);

        return vol;
    }

    /// <summary>
    /// The setters write the mixer parameter directly; Start feeds them the stored settings, so
    /// callers should pass values on the same scale as PersistenceManager's.
    /// </summary>
    public void SetMasterVolume(float inVolume)
    {
        MainMixer.SetFloat("MasterVolume", inVolume);
    }

    public void SetBackgroundMusicVolume(float inVolume)
    {
        MainMixer.SetFloat("BackgroundMusicVolume", inVolume);
    }

    public void SetSoundEffectsVolume(float inVolume)
    {
        MainMixer.SetFloat("SoundEffectsVolume", inVolume);
    }

    /// <summary>
    /// The pitch setters default to 1, so Start can reset all three with no argument.
    /// </summary>
    public void SetMasterPitch(float optInPitch = 1f)
    {
        MainMixer.SetFloat("MasterPitch", optInPitch);
    }

    public void SetBackgroundMusicPitch(float optInPitch = 1f)
    {
        MainMixer.SetFloat("BackgroundMusicPitch", optInPitch);
    }

    public void SetSoundEffectsPitch(float optInPitch = 1f)
    {
        MainMixer.SetFloat("SoundEffectsPitch", optInPitch);
    }

    /// <summary>
    /// Clears the table, then adds one entry per sound in array order. Clips not yet loaded are
    /// loaded unless flagged DoNotLoadOnInit. Unloaded sounds still get an entry, so they can be
    /// found and loaded later by name.
    /// </summary>
    void LoadSoundsAndFillArray()
    {
        activeSoundsCount = 0;
        for (int i = 0; i < activeSounds.Length; i++)
        {
            // Every slot is reset here, though the loop below refills all of them because the
            // table has the same length as sounds.
            activeSounds[i].Name = "None";
            activeSounds[i].SoundArrayIndex = 0;
        }

        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].IsLoaded == false && sounds[i].DoNotLoadOnInit == false)
            {
                sounds[i].LoadSound();
            }

            activeSounds[activeSoundsCount].Name = sounds[i].Name;
            activeSounds[activeSoundsCount].SoundArrayIndex = i;

            ++activeSoundsCount;
        }
    }

    /// <summary>
    /// Looks at every entry with the given name. The first one not playing is started at once; if
    /// all are busy, the one with the smallest LastPlayedTime is restarted. E.g. three Coin entries
    /// all playing, last started at 4.0, 2.5 and 3.1 seconds: the second is restarted. With no
    /// entry of that name it only logs.
    /// </summary>
    public void PlaySound(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        int currentSelectedSoundArrayIndex = -1;
        float oldestPlayedTime = 0f;

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPlaying() == false)
                {
                    sounds[activeSounds[i].SoundArrayIndex].Play();
                    return;
                }
                else
                {
                    // The first busy match seeds the oldest time, so a LastPlayedTime of 0 is
                    // still compared correctly.
                    if (currentSelectedSoundArrayIndex == -1)
                    {
                        currentSelectedSoundArrayIndex = activeSounds[i].SoundArrayIndex;
                        oldestPlayedTime = sounds[activeSounds[i].SoundArrayIndex].LastPlayedTime;
                    }
                    else if (sounds[activeSounds[i].SoundArrayIndex].LastPlayedTime < oldestPlayedTime)
                    {
                        currentSelectedSoundArrayIndex = activeSounds[i].SoundArrayIndex;
                        oldestPlayedTime = sounds[activeSounds[i].SoundArrayIndex].LastPlayedTime;
                    }
                }
            }
        }

        if (currentSelectedSoundArrayIndex != -1)
        {
            sounds[currentSelectedSoundArrayIndex].Play();
        }
        else
        {
            Debug.Log("Could not find open sound with the name of " + inName);
        }
    }

    /// <summary>
    /// Pauses only the first playing entry with this name; other playing duplicates keep playing.
    /// </summary>
    public void PauseSound(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPlaying())
                {
                    sounds[activeSounds[i].SoundArrayIndex].Pause();
                    return;
                }
            }
        }

        Debug.Log("Could not find a playing sound with the name of " + inName);
    }

    /// <summary>
    /// Resumes only the first paused entry with this name, and says nothing when none is paused.
    /// </summary>
    public void UnPauseSoundIfPaused(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPaused())
                {
                    sounds[activeSounds[i].SoundArrayIndex].UnPause();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Stops every playing sound, and paused ones too when the flag is set. Without the flag,
    /// paused sounds keep their paused state and can still be resumed. Ending with
    /// StopAllCoroutines cancels any fade still running.
    /// </summary>
    public void StopAllSoundsOptPaused(bool optIncludePausedSounds = false)
    {
        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (sounds[activeSounds[i].SoundArrayIndex].IsPlaying())
            {
                sounds[activeSounds[i].SoundArrayIndex].Stop();
            }
            else if (sounds[activeSounds[i].SoundArrayIndex].IsPaused() & optIncludePausedSounds)
            {
                sounds[activeSounds[i].SoundArrayIndex].Stop();
            }
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// Pausing touches only playing sounds flagged ShouldPauseOnGamePause. Resuming unpauses every
    /// paused sound, including ones paused by name through PauseSound.
    /// </summary>
    public void PauseOrResumeAllSounds(bool pauseEqualTrue = false)
    {
        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (pauseEqualTrue)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPlaying() && sounds[activeSounds[i].SoundArrayIndex].ShouldPauseOnGamePause)
                {
                    sounds[activeSounds[i].SoundArrayIndex].Pause();
                }
            }
            else
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPaused())
                {
                    sounds[activeSounds[i].SoundArrayIndex].UnPause();
                }
            }
        }
    }

    /// <summary>
    /// Stops the first entry with this name that is playing or paused; Sound tracks the paused
    /// state itself, since a paused AudioSource reports isPlaying as false.
    /// </summary>
    public void StopSound(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPlayingOrPaused())
                {
                    sounds[activeSounds[i].SoundArrayIndex].Stop();
                    return;
                }
            }
        }

        Debug.Log("Could not find a playing sound with the name of " + inName);
    }

    /// <summary>
    /// Starts a fade-out on the first playing entry with this name; a second call on the same
    /// sound, while it still plays, starts a second coroutine that runs alongside the first.
    /// </summary>
    public void FadeOutSound(string inName, float fadeTime)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsPlaying())
                {
                    StartCoroutine(FadeOutCo(activeSounds[i].SoundArrayIndex, fadeTime));
                    return;
                }
            }
        }

        Debug.Log("Could not find a playing sound with the name of " + inName);
    }

    /// <summary>
    /// Lowers the source volume linearly from its current value to zero over fadeTime seconds of
    /// scaled time, then stops the sound. E.g. start 0.8, fadeTime 2, frames of 0.02 s: each frame
    /// removes 0.008, so it takes about 100 frames. A start volume of 0 skips the loop and stops at
    /// once.
    /// </summary>
    public IEnumerator FadeOutCo(int soundIndex, float fadeTime)
    {
        float startVolume = sounds[soundIndex].GetVolume();
        float currentVolume = startVolume;

        while (currentVolume > 0f)
        {
            currentVolume -= startVolume * Time.deltaTime / fadeTime;
            sounds[soundIndex].SetVolume(currentVolume);
            yield return null;
        }

        // Stopping clears the paused flag. Writing startVolume to the Volume field sets the base
        // that the next Play uses; the source itself keeps its last faded volume until then.
        sounds[soundIndex].Stop();
        sounds[soundIndex].Volume = startVolume;
    }

    /// <summary>
    /// Fades in the first entry with this name whether or not it is already playing; FadeInCo
    /// restarts it from silence.
    /// </summary>
    public void FadeInSound(string inName, float fadeTime)
    {
        if (AudioIsOff)
        {
            return;
        }
        
        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                StartCoroutine(FadeInCo(activeSounds[i].SoundArrayIndex, fadeTime));
                return;
            }
        }
        
        Debug.Log("Could not find a sound with the name of " + inName);
    }

    /// <summary>
    /// Takes the source's current volume as the target, silences the source, starts it, then raises
    /// the volume linearly over fadeTime seconds of scaled time. Play sets its own randomized
    /// volume, but the loop body runs before the first yield and replaces it in the same frame. The
    /// last step can pass endVolume by up to one frame's increment.
    /// </summary>
    public IEnumerator FadeInCo(int soundIndex, float fadeTime)
    {
        float endVolume = sounds[soundIndex].GetVolume();
        float currentVolume = 0f;
        sounds[soundIndex].SetVolume(currentVolume);
        sounds[soundIndex].Play();
        
        while (currentVolume < endVolume)
        {
            currentVolume += endVolume * Time.deltaTime / fadeTime;
            sounds[soundIndex].SetVolume(currentVolume);
            yield return null;
        }
    }

    /// <summary>
    /// Loads the clip of the first entry with this name that is not yet loaded, such as one flagged
    /// DoNotLoadOnInit; if every match is already loaded it only logs.
    /// </summary>
    public void LoadSound(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsLoaded == false)
                {
                    sounds[i].LoadSound();
                    return;
                }
            }
        }

        Debug.Log("Could not find a sound to load with the name of " + inName);
    }

    /// <summary>
    /// Frees the audio data of the first loaded entry with this name; a later Play or LoadSound
    /// marks it loaded again.
    /// </summary>
    public void UnloadSound(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                if (sounds[activeSounds[i].SoundArrayIndex].IsLoaded)
                {
                    sounds[i].UnloadSound();
                    return;
                }
            }
        }

        Debug.Log("Could not find a sound to unload with the name of " + inName);
    }

    /// <summary>
    /// Sets the source volume of the first entry with this name only; the next Play recomputes the
    /// volume from the Sound's Volume field and discards this value.
    /// </summary>
    public void AdjustVolume(string inName, float inVolume)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                sounds[activeSounds[i].SoundArrayIndex].SetVolume(inVolume);
                return;
            }
        }
        
        Debug.Log("Could not find sound with the name of " + inName);
    }

    /// <summary>
    /// The pitch set here likewise lasts until the next Play, which recomputes it from Pitch.
    /// </summary>
    public void AdjustPitch(string inName, float inPitch)
    {
        if (AudioIsOff)
        {
            return;
        }

        for (int i = 0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                sounds[activeSounds[i].SoundArrayIndex].SetPitch(inPitch);
                return;
            }
        }

        Debug.Log("Could not find sound with the name of " + inName);
    }

    /// <summary>
    /// Counts the entries with this name, rolls a number from 1 to that count, then plays the entry
    /// at that position among the matches. Random.Range with int arguments excludes its maximum, so
    /// with 3 matches the roll is 1, 2 or 3, and a roll of 2 plays the second match. Unlike
    /// PlaySound, the chosen sound is restarted even if it is playing.
    /// </summary>
    public void PlayRandomSoundFromGroup(string inName)
    {
        if (AudioIsOff)
        {
            return;
        }

        int numberOfSounds = 0;

        for (int i =0; i < activeSoundsCount; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                numberOfSounds++;
            }
        }

        if (numberOfSounds == 0)
        {
            Debug.Log("There are no sounds in group " + inName);
            return;
        }

        int theFinalSelection = Random.Range(1, numberOfSounds + 1);
        numberOfSounds = 0;

        // The second pass keeps counting after the hit, but no later match can equal the roll
        // again.
        for (int i = 0; i < sounds.Length; i++)
        {
            if (activeSounds[i].Name == inName)
            {
                ++numberOfSounds;
                if (numberOfSounds == theFinalSelection)
                {
                    sounds[activeSounds[i].SoundArrayIndex].Play();
                }
            }
        }
    }
}
