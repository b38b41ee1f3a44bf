// Stand-in for the Unity engine's player loop (scene loading, life-cycle messages, frames, fixed steps,
// coroutines, trigger checks), with Time, Input, Screen, Application, Debug, SceneManager and Camera.
// Engine is the host-only handle on the loop; it is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<BoxCollider> colliders = new List<BoxCollider>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<long, (BoxCollider a, BoxCollider b)> touching = new Dictionary<long, (BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading, clearing;
        static float fixedAccumulator;
        internal static AsyncOperation pendingLoad;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys every live object, builds the scene, then wakes its components in creation order.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene not registered: " + name);
            clearing = true;
            try
            {
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parentT == null) DestroyObject(go);
            }
            finally { clearing = false; }
            objects.Clear(); behaviours.Clear(); colliders.Clear();
            coroutines.Clear();
            touching.Clear();
            pendingLoad = null;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.go.live && b.go.activeInHierarchy) Wake(b);
        }

        /// <summary>One frame: Start, fixed steps with trigger checks, Update, coroutines, LateUpdate, scene activation.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledTime += deltaTime;
            Time.scaledDelta = deltaTime * Time.timeScale;
            Time.time += Time.scaledDelta;
            Input.NewFrame();
            Action[] calls = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action call in calls)
            {
                try { call(); }
                catch (Exception e) { Debug.LogError(e); }
            }

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !Usable(b)) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }

            fixedAccumulator += Time.scaledDelta;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    CheckTriggers();
                }
                finally { Time.inFixedStep = false; }
            }

            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToArray()) Advance(co);
            coroutines.RemoveAll(co => co.done);
            Broadcast("LateUpdate");

            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                AsyncOperation op = pendingLoad;
                LoadScene(op.sceneName);
                op.isDone = true;
            }
        }

        /// <summary>Turns go and its children into a prefab asset: not live, no messages, not found.</summary>
        public static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            Unregister(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.go);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.live = false;
                go.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); nextFrame.Clear();
            touching.Clear(); scenes.Clear();
            pendingLoad = null;
            loading = false;
            fixedAccumulator = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
        }

        internal static void CallNextFrame(Action call) => nextFrame.Add(call);

        // ---- registration and life cycle ----

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
        }

        internal static void RegisterComponent(Component c, bool wake)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is BoxCollider box) colliders.Add(box);
            if (wake && !loading && c is MonoBehaviour mb && c.go.activeInHierarchy) Wake(mb);
        }

        static void Unregister(GameObject go)
        {
            if (!go.live) return;
            go.live = false;
            if (clearing) return;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b) behaviours.Remove(b);
                if (c is BoxCollider box) colliders.Remove(box);
            }
        }

        static bool Usable(MonoBehaviour b) => b.go.live && b.awoken && b.enabledField && b.go.activeInHierarchy;

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.go.live || !b.go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledField && !b.onEnabled && b.go.live && b.go.activeInHierarchy)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour b)
        {
            StopCoroutines(b);
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Send(b, "OnDisable");
        }

        internal static void ActivationMaybeChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now != wasActive && go.live && !loading) Walk(go, now);
        }

        static void Walk(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (active) Wake(b);
                    else Disable(b);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeSelfField) Walk(child.go, active);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.go.live || loading || !b.go.activeInHierarchy) return;
            if (b.enabledField) Wake(b);
            else if (b.onEnabled)
            {
                b.onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.parentT?.children.Remove(go.transform);
            go.transform.parentT = null;
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b) DestroyBehaviour(b);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.go);
            Unregister(go);
            go.destroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour b)
        {
            if (b.go.live) Disable(b);
            if (b.awoken && b.go.live) Send(b, "OnDestroy");
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b) { DestroyBehaviour(b); behaviours.Remove(b); }
            if (c is BoxCollider box) colliders.Remove(box);
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        // ---- messages ----

        /// <summary>The most derived method of that name, private ones included, or null.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the message if the object has it; an exception is logged, as the engine does.</summary>
        internal static object Send(object target, string message, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Usable(b)) Send(b, message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            co.lastFrame = Time.frameCount;
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            if (co.done || co.lastFrame == Time.frameCount) return;
            if (co.waitFor != null && !co.waitFor.done) return;
            if (Time.time + 1e-5f < co.resumeAt) return;
            co.waitFor = null;
            co.resumeAt = 0;
            co.lastFrame = Time.frameCount;
            Step(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); co.done = true; return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                switch (e.Current)
                {
                    case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other: co.waitFor = other; return;
                    // Any other yield, an AsyncOperation included, resumes the coroutine on the
                    // next frame; Unity holds a coroutine that yields an AsyncOperation until the
                    // operation is done.
                    default: return;
                }
            }
        }

        // ---- physics ----

        static bool Valid(BoxCollider c) => c.enabled && c.go.live && c.go.activeInHierarchy;

        /// <summary>Pairs where one side has a Rigidbody and one side is a trigger get OnTriggerEnter/Exit.</summary>
        static void CheckTriggers()
        {
            List<BoxCollider> valid = new List<BoxCollider>();
            foreach (BoxCollider c in colliders)
                if (Valid(c)) valid.Add(c);
            int n = valid.Count;
            Vector3[] min = new Vector3[n], max = new Vector3[n];
            Rigidbody[] rb = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                valid[i].GetBounds(out min[i], out max[i]);
                rb[i] = valid[i].attachedRigidbody;
            }
            HashSet<long> now = new HashSet<long>();
            List<(BoxCollider, BoxCollider, string)> events = new List<(BoxCollider, BoxCollider, string)>();
            for (int i = 0; i < n; i++)
            {
                if (rb[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (rb[j] != null && j < i) || ReferenceEquals(rb[i], rb[j])) continue;
                    // Pairs where neither side is a trigger get no messages here, whereas Unity
                    // can send them collision messages; OnTriggerStay is never sent either, unlike
                    // Unity.
                    if (!valid[i].isTrigger && !valid[j].isTrigger) continue;
                    if (!Overlap(min[i], max[i], min[j], max[j])) continue;
                    long key = Key(valid[i], valid[j]);
                    now.Add(key);
                    if (touching.TryAdd(key, (valid[i], valid[j]))) events.Add((valid[i], valid[j], "OnTriggerEnter"));
                }
            }
            foreach (KeyValuePair<long, (BoxCollider a, BoxCollider b)> pair in new List<KeyValuePair<long, (BoxCollider, BoxCollider)>>(touching))
            {
                if (now.Contains(pair.Key)) continue;
                touching.Remove(pair.Key);
                if (Valid(pair.Value.a) && Valid(pair.Value.b)) events.Add((pair.Value.a, pair.Value.b, "OnTriggerExit"));
            }
            foreach ((BoxCollider a, BoxCollider b, string message) in events)
            {
                Dispatch(a, b, message);
                Dispatch(b, a, message);
            }
        }

        static long Key(Collider a, Collider b) =>
            a.instanceId < b.instanceId ? ((long)a.instanceId << 32) | (uint)b.instanceId : ((long)b.instanceId << 32) | (uint)a.instanceId;

        internal static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB) =>
            minA.x < maxB.x && maxA.x > minB.x && minA.y < maxB.y && maxA.y > minB.y && minA.z < maxB.z && maxA.z > minB.z;

        static void Dispatch(Collider self, Collider other, string message)
        {
            GameObject go = self.go, body = self.attachedRigidbody?.go;
            foreach (GameObject target in body != null && body != go ? new[] { go, body } : new[] { go })
                foreach (Component c in target.components.ToArray())
                    if (c is MonoBehaviour b && b.go.live && b.go.activeInHierarchy) Send(b, message, other);
        }

        // ---- cloning ----

        internal static T Instantiate<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.go;
            // A ScriptableObject or any other non-GameObject, non-component object throws here,
            // though Unity's Instantiate can copy it.
            if (src == null) throw new NotSupportedException("Instantiate supports GameObjects and components only");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, made, pairs);
            root.name = src.name + "(Clone)";
            foreach ((Component s, Component d) in pairs)
            {
                Cloner.CopyFields(s, d, map);
                if (s is Behaviour sb) ((Behaviour)d).enabledField = sb.enabledField;
            }
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.parentT = parent;
                parent.children.Add(rt);
            }
            if (parent == null || worldSpace)
            {
                rt.position = position ?? src.transform.position;
                rt.rotation = rotation ?? src.transform.rotation;
            }
            if (parent != null && parent.go.isAsset)
            {
                MakeAsset(root);
                return (T)map[original];
            }
            foreach (GameObject go in made) Register(go);
            foreach ((Component _, Component d) in pairs) RegisterComponent(d, false);
            if (!loading)
                foreach ((Component _, Component d) in pairs)
                    if (d is MonoBehaviour b && b.go.live && b.go.activeInHierarchy) Wake(b);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> made, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name, false, src.transform.GetType()) { layer = src.layer, tag = src.tag };
            go.activeSelfField = src.activeSelfField;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            made.Add(go);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = go;
                go.components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = CloneTree(child.go, map, made, pairs).transform;
                t.parentT = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }
    }

    /// <summary>Copies fields for Instantiate: references into the cloned hierarchy are re-pointed to the
    /// clones; arrays, lists and [Serializable] classes are copied, not shared; other objects the engine
    /// would not serialize (dictionaries, sets...) keep the clone's own initial value.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, bool> structNeedsMapping = new Dictionary<Type, bool>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private unmarked ones included, whereas
                    // Unity's Instantiate copies only serialized fields and leaves the others at
                    // their initial values.
                    object v = Map(f.GetValue(src), map);
                    if (v != Keep) f.SetValue(dst, v);
                }
        }

        static readonly object Keep = new object();

        static object Map(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object r) ? r : o;
                case string _: return v;
                case Delegate _: return Keep;
                case Array a:
                    Array copy = (Array)a.Clone();
                    Type et = a.GetType().GetElementType();
                    if (!et.IsPrimitive && !et.IsEnum)
                        for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                    return copy;
                case IList list when v.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) newList.Add(Map(item, map));
                    return newList;
            }
            Type type = v.GetType();
            if (type.IsValueType)
            {
                if (!NeedsMapping(type)) return v;
                CopyFields(v, v, map);
                return v;
            }
#pragma warning disable SYSLIB0050 // the [Serializable] flag is what the engine's serializer reads
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || type.Assembly == typeof(object).Assembly) return Keep;
#pragma warning restore SYSLIB0050
            if (map.TryGetValue(v, out object done)) return done;
            object clone = memberwiseClone.Invoke(v, null);
            map[v] = clone;
            CopyFields(v, clone, map);
            return clone;
        }

        static bool NeedsMapping(Type type)
        {
            if (type.IsPrimitive || type.IsEnum) return false;
            if (structNeedsMapping.TryGetValue(type, out bool needs)) return needs;
            structNeedsMapping[type] = false;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsValueType || NeedsMapping(f.FieldType)) needs = true;
            return structNeedsMapping[type] = needs;
        }
    }

    public static class Time
    {
        internal static float scaledDelta;
        internal static bool inFixedStep;
        /// <summary>Scaled frame time; inside a fixed step it is fixedDeltaTime, as in the engine.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time; in Unity, Time.time read there
        /// gives the fixed-step time.
        /// </summary>
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            scaledDelta = time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine waitFor;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only these two keys exist here; Unity's KeyCode defines every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Host only: the touches seen from the next frame until changed (none for an empty array).</summary>
        public static void SetTouches(params Touch[] newTouches) => touches = (Touch[])(newTouches ?? new Touch[0]).Clone();

        /// <summary>Host only: GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => queued.Add(key);

        internal static void NewFrame()
        {
            (down, queued) = (queued, down);
            queued.Clear();
        }

        internal static void Reset()
        {
            touches = new Touch[0];
            queued.Clear();
            down.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 whatever the display; Unity reports the actual screen or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first live camera tagged MainCamera, else the first live enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject go in Engine.objects)
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                    {
                        if (go.tag == "MainCamera") return c;
                        // Falls back to any enabled camera when none is tagged MainCamera; Unity's
                        // Camera.main returns null in that case.
                        any ??= c;
                    }
                return any;
            }
        }
        public float aspect => (float)Screen.width / Screen.height;
    }

    public static class Application
    {
        /// <summary>
        /// Settable here; Unity's Application.version is read-only and comes from the player
        /// settings.
        /// </summary>
        public static string version { get; set; } = "1.0";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>Like the engine, writes the saved prefs on the way out.</summary>
        public static void Quit()
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load activates at the end of a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // A later call replaces an earlier pending load, so only the last one activates; Unity
            // queues successive async loads.
            Engine.pendingLoad = new AsyncOperation { sceneName = sceneName };
            return Engine.pendingLoad;
        }
    }
}
