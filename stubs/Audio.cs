// Stand-in for UnityEngine's audio placeholders (nothing is heard): AudioClip (blank, with a name and
// a length), AudioSource (plays for its clip's length in unscaled time unless looping), and
// UnityEngine.Audio's AudioMixer (exposed floats) and AudioMixerGroup.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public bool preloadAudioData { get; set; } = true;

        /// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };

        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
    }

    public class AudioSource : Behaviour
    {
        float startedAt, playedBefore;
        bool playing, paused;

        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        float Played => playedBefore + (paused ? 0f : Time.unscaledTime - startedAt);
        public bool isPlaying => playing && !paused && clip != null && (loop || Played < clip.length);

        public void Play()
        {
            playing = true;
            paused = false;
            playedBefore = 0f;
            startedAt = Time.unscaledTime;
        }

        /// <summary>
        /// Restarts this source's own clip and ignores oneShot; Unity's PlayOneShot layers the
        /// given clip without restarting the current one.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) => Play();

        public void Pause()
        {
            if (!isPlaying) return;
            playedBefore = Played;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = paused = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> exposed = new System.Collections.Generic.Dictionary<string, float>();

        /// <summary>
        /// Accepts any name and returns true; Unity returns false for a parameter the mixer does
        /// not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}
