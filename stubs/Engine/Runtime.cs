// Stand-in for the Unity engine's runtime: the frame loop (Awake, OnEnable, Start, FixedUpdate,
// Update, OnGUI, OnDestroy), messages, coroutines, delayed destruction, Instantiate's copy and
// scene loading, plus Time, Application, AsyncOperation, Debug and Gizmos. The player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    /// <summary>
    /// The menu path is ignored in this stub; in Unity it places the component in the editor's Add
    /// Component menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly string mMethodName;
        readonly IEnumerator mRoutine;
        object mWait;
        float mResumeAt;
        int mFrame;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            mOwner = owner; mRoutine = routine; mMethodName = methodName;
            Engine.sCoroutines.Add(this);
        }

        internal void Step()
        {
            bool more;
            try { more = mRoutine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e.InnerException ?? e); more = false; }
            if (!more || mDone) { Stop(); return; }
            mWait = mRoutine.Current;
            mFrame = Engine.frameCount;
            var w = mWait as WaitForSeconds;
            if (w != null) mResumeAt = Time.time + w.mSeconds;
        }

        internal bool Ready(bool fixedPhase)
        {
            if (mDone || Engine.frameCount <= mFrame) return false;
            if (mWait is WaitForFixedUpdate) return fixedPhase;
            if (fixedPhase) return false;
            if (mWait is WaitForSeconds) return Time.time >= mResumeAt - 1e-4f;
            var c = mWait as Coroutine;
            if (c != null) return c.mDone;
            var a = mWait as AsyncOperation;
            if (a != null) return a.isDone;
            var www = mWait as WWW;
            if (www != null) return www.isDone;
            return true;
        }

        internal void Stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
            Engine.sCoroutines.Remove(this);
        }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal string mScene;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This returns the game clock, which only moves when Step runs; in Unity it is real time
        /// since startup and keeps running regardless of frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor; } }
        public static string dataPath { get; set; }
        static string sPersistentDataPath;
        /// <summary>The folder exists, as on a device.</summary>
        public static string persistentDataPath
        {
            get { return sPersistentDataPath; }
            set { sPersistentDataPath = value; System.IO.Directory.CreateDirectory(value); }
        }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.sPendingScene = new AsyncOperation { mScene = name, allowSceneActivation = true }; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.sPendingScene = new AsyncOperation { mScene = name, allowSceneActivation = true };
            return Engine.sPendingScene;
        }
        /// <summary>Scenes are built on this machine, so they are fully streamed.</summary>
        public static float GetStreamProgressForLevel(string name) { return Engine.sScenes.ContainsKey(name) ? 1f : 0f; }
        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) { Engine.Print("[OpenURL] " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(Convert.ToString(message)); }
        public static void LogWarning(object message) { Engine.Print("[Warning] " + message); }
        public static void LogError(object message) { Engine.Errors.Add(Convert.ToString(message)); Engine.Print("[Error] " + message); }
        /// <summary>
        /// Nothing is drawn in this stub; in Unity the ray appears in the Scene view while running
        /// in the editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>The part of the Unity player that runs the scripts; the player program drives it.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static int frameCount { get; private set; }
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();

        internal static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
        static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static AsyncOperation sPendingScene;
        static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

        public static bool Building { get; private set; }
        public static IEnumerable<GameObject> Objects { get { return sObjects.Where(g => g); } }

        internal static void Print(string line) { Output(line); }

        public static void RegisterScene(string name, Action build) { sScenes[name] = build; }

        /// <summary>Keeps a built hierarchy as an asset under a resource path; it never wakes.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            foreach (var t in prefab.transform.Hierarchy()) { t.gameObject.mIsAsset = true; sObjects.Remove(t.gameObject); }
            sPrefabs[path] = prefab;
        }
        public static GameObject Prefab(string path) { GameObject p; return sPrefabs.TryGetValue(path, out p) ? p : null; }

        internal static void Register(GameObject go) { sObjects.Add(go); }

        /// <summary>Unloads the scene and builds the named one; its objects wake at once.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in sObjects.ToList()) if (go && go.transform.parent == null) DestroyNow(go);
            sObjects.Clear();
            sDestroyQueue.Clear();
            Action build;
            if (!sScenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            Application.loadedLevelName = name;
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (var go in sObjects.ToList()) WakeObject(go);
        }

        /// <summary>Runs one frame of the fixed time step.</summary>
        public static void Step()
        {
            frameCount++;
            // deltaTime is always 0.02 here, so Update always sees the same step; in Unity it is
            // the measured frame time and varies from frame to frame.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;

            foreach (var mb in Live())
                if (mb.mAwake && !mb.mStarted && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.mStarted = true;
                    var r = Call(mb, "Start") as IEnumerator;
                    if (r != null) mb.StartCoroutine(r);
                }
            // FixedUpdate runs exactly once per Step here; Unity runs it zero or more times per
            // rendered frame to keep pace with the fixed timestep.
            Invoke("FixedUpdate");
            Resume(true);
            Invoke("Update");
            Resume(false);
            GUI.drawn.Clear();
            // OnGUI gets one call per frame here; Unity calls it once per GUI event, which is
            // usually several times a frame (layout and repaint at least).
            Invoke("OnGUI");

            foreach (var d in sDestroyQueue.ToList())
                if (d.Value <= Time.time + 1e-4f) { sDestroyQueue.Remove(d); DestroyNow(d.Key); }
            if (sPendingScene != null && sPendingScene.allowSceneActivation)
            {
                var op = sPendingScene;
                sPendingScene = null;
                LoadScene(op.mScene);
                op.isDone = true;
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in Live()) if (mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
        }

        static List<MonoBehaviour> Live()
        {
            return sObjects.Where(g => g).SelectMany(g => g.mComponents.OfType<MonoBehaviour>()).ToList();
        }

        static void Invoke(string method)
        {
            foreach (var mb in Live())
                if (mb && mb.mStarted && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, method);
        }

        static void Resume(bool fixedPhase)
        {
            foreach (var c in sCoroutines.ToList())
                if (c.Ready(fixedPhase)) c.Step();
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().Name);
            MethodInfo found;
            if (sMethods.TryGetValue(key, out found)) return found;
            var candidates = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                candidates.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
            found = value != null
                ? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                  ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
                : candidates.FirstOrDefault(m => m.GetParameters().Length == 0) ?? candidates.FirstOrDefault();
            sMethods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name, object value = null)
        {
            var m = FindMethod(mb.GetType(), name, value);
            if (m == null) return null;
            var p = m.GetParameters();
            object[] args = p.Length == 0 ? null : new[] { value ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        /// <summary>Calls the method on every behaviour of an active object; IEnumerator ones run as coroutines.</summary>
        internal static bool Deliver(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (var mb in go.mComponents.OfType<MonoBehaviour>().ToList())
            {
                if (!mb || FindMethod(mb.GetType(), name, value) == null) continue;
                received = true;
                var r = Call(mb, name, value) as IEnumerator;
                if (r != null) mb.StartCoroutine(r, null);
            }
            return received;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.mAwake) return;
            mb.mAwake = true;
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static void WakeObject(GameObject go)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var mb in go.mComponents.OfType<MonoBehaviour>().ToList()) Wake(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (Building) return;
            foreach (var t in go.transform.Hierarchy().ToList())
            {
                var g = t.gameObject;
                if (g.activeInHierarchy != active) continue;
                foreach (var mb in g.mComponents.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        if (!mb.mAwake) Wake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else if (mb.mAwake)
                    {
                        mb.StopAllCoroutines();
                        if (mb.enabled) Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var t in go.transform.Hierarchy().Reverse().ToList())
                    foreach (var c in t.gameObject.mComponents.ToList()) DestroyComponent(c);
                foreach (var t in go.transform.Hierarchy().ToList()) { t.gameObject.mDestroyed = true; sObjects.Remove(t.gameObject); }
                if (go.transform.parent != null) go.transform.parent.mChildren.Remove(go.transform);
                return;
            }
            var comp = obj as Component;
            if (comp != null) { DestroyComponent(comp); comp.gameObject.mComponents.Remove(comp); return; }
            obj.mDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && mb.mAwake)
            {
                mb.StopAllCoroutines();
                // Only OnDestroy is sent here; Unity first sends OnDisable to an enabled behaviour
                // on an active object that is being destroyed.
                Call(mb, "OnDestroy");
            }
            c.mDestroyed = true;
        }

        /// <summary>Instantiate: copies the hierarchy, maps inner references onto the copies, wakes them.</summary>
        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            bool wasBuilding = Building;
            Building = true;
            GameObject root;
            try
            {
                root = CopyTree(source, null, map);
                Func<object, object> remap = null;
                remap = v =>
                {
                    object m;
                    if (v != null && map.TryGetValue(v, out m)) return m;
                    var arr = v as Object[];
                    if (arr != null)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < arr.Length; i++) copy.SetValue(remap(arr[i]), i);
                        return copy;
                    }
                    return v;
                };
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        ((Component)pair.Value).CopyFrom((Component)pair.Key, remap);
            }
            finally { Building = wasBuilding; }
            root.name = source.name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            if (!Building) foreach (var t in root.transform.Hierarchy().ToList()) WakeObject(t.gameObject);
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.mActiveSelf = source.mActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.mComponents.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabled = b.enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Clears the scene, prefabs, scenes, coroutines and the clock (for a new run).</summary>
        public static void Reset()
        {
            sObjects.Clear(); sPrefabs.Clear(); sScenes.Clear(); sCoroutines.Clear(); sDestroyQueue.Clear();
            sPendingScene = null; Errors.Clear();
            Time.time = 0; frameCount = 0;
            Input.Reset();
        }
    }
}
