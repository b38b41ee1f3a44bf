// Stand-in for UnityEngine's animation and rendering placeholders (nothing moves or is drawn):
// Animator (parameters kept by hash), ParticleSystem (play state), Renderer and MeshRenderer (enabled).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<int, float> numbers = new Dictionary<int, float>();
        Dictionary<int, bool> flags = new Dictionary<int, bool>();

        public float speed { get; set; } = 1f;

        /// <summary>A stable hash of the name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetBool(int id, bool value) => flags[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(int id) => flags.TryGetValue(id, out bool v) && v;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetTrigger(int id) => flags[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetFloat(int id, float value) => numbers[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public float GetFloat(int id) => numbers.TryGetValue(id, out float v) ? v : 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetInteger(int id, int value) => numbers[id] = value;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);

        /// <summary>Steps the animation by deltaTime seconds: nothing to animate here.</summary>
        public void Update(float deltaTime) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }
}
