// Plain stand-in of the Unity engine (UnityEngine): the player loop, scripts' life cycle, coroutines,
// invokes, scene loading, and the few calls the host program makes (Host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float wakeAt;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<string> labels = new List<string>();
        internal static AsyncOperation loading;
        internal static int depth, frame;
        internal static bool mouseDown, mousePressed;
        internal static List<Routine> routines = new List<Routine>();
        static List<MonoBehaviour> woken = new List<MonoBehaviour>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Awake, then OnEnable while still active and enabled; held back while a scene or a copy is built.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed)
            {
                return;
            }
            if (depth > 0)
            {
                if (!m.queued)
                {
                    m.queued = true;
                    woken.Add(m);
                }
                return;
            }
            if (!m.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.enabled && m.gameObject.activeInHierarchy)
            {
                Call(m, "OnEnable");
            }
        }

        internal static void EndDefer()
        {
            if (--depth > 0)
            {
                return;
            }
            var list = woken.ToList();
            woken.Clear();
            foreach (var m in list)
            {
                m.queued = false;
                Wake(m);
            }
        }

        internal static void Call(MonoBehaviour m, string name)
        {
            var key = (m.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                // Only parameterless methods are found, and one declared to return IEnumerator is
                // invoked with its result dropped. So an IEnumerator Start never runs here, while
                // Unity runs it as a coroutine.
                methods[key] = info = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            try
            {
                info?.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("exception in " + m.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        static bool Live(MonoBehaviour m) { return !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy; }

        static void Each(string name)
        {
            foreach (var m in components.OfType<MonoBehaviour>().ToList())
            {
                if (Live(m) && m.started)
                {
                    Call(m, name);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r))
            {
                routines.Add(r);
            }
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("exception in coroutine of " + r.owner.GetType().Name + ": " + e);
                return false;
            }
            r.frame = frame;
            // Any yield other than WaitForSeconds resumes after one frame here, a nested Coroutine
            // or AsyncOperation among them, while Unity waits for that coroutine or operation to
            // finish.
            r.wakeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            return true;
        }

        internal static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            mouseDown = mousePressed;
            mousePressed = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToList())
            {
                if (Live(m) && !m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            var later = nextFrame.ToList();
            nextFrame.Clear();
            later.ForEach(a => a());
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("Update");
            foreach (var r in routines.ToList())
            {
                // Only destruction of the owner ends a routine here, while Unity also stops a
                // script's coroutines when its GameObject is deactivated.
                if (r.owner.destroyed)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && Time.time >= r.wakeAt - 1e-4f && !Step(r))
                {
                    routines.Remove(r);
                }
            }
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                }
                else if (invokes.Contains(i) && Time.time >= i.next - 1e-4f)
                {
                    i.next += i.rate;
                    Call(i.owner, i.method);
                }
            }
            Each("LateUpdate");
            labels.Clear();
            Each("OnGUI");
            foreach (var d in destroys.ToList())
            {
                if (d.at <= Time.time + 1e-4f)
                {
                    destroys.Remove(d);
                    Remove(d.obj);
                }
            }
            mouseDown = false;
            if (loading != null)
            {
                loading.progress = 0.9f;
                if (loading.allowSceneActivation)
                {
                    string scene = loading.scene;
                    loading = null;
                    Load(scene, objects.Where(o => !o.keep && o.transform.parent == null).ToList());
                }
            }
        }

        internal static void Load(string scene, List<GameObject> old)
        {
            old.ForEach(Remove);
            depth++;
            scenes[scene]();
            EndDefer();
        }

        internal static void Remove(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.Attach(null);
                foreach (var t in go.transform.Hierarchy().ToList())
                {
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                    t.gameObject.components.ForEach(Drop);
                }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Drop(c);
            }
        }

        static void Drop(Component c)
        {
            // Removal calls neither OnDisable nor OnDestroy here, while Unity calls them on a
            // script that has been awoken.
            c.destroyed = true;
            components.Remove(c);
            invokes.RemoveAll(i => i.owner == c);
        }
    }

    /// <summary>The calls that the host program (the example) makes in the engine's place.</summary>
    public static class Host
    {
        /// <summary>Registers the builder of a scene: it makes the scene's objects.</summary>
        public static void Scene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>Registers an asset for Resources.Load; a GameObject becomes a prefab, out of the scene.</summary>
        public static void Asset(string path, Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            Resources.assets[path] = asset;
            if (asset is GameObject go)
            {
                foreach (var t in go.transform.Hierarchy())
                {
                    t.gameObject.asset = true;
                    Engine.objects.Remove(t.gameObject);
                    t.gameObject.components.ForEach(c => Engine.components.Remove(c));
                }
            }
        }

        /// <summary>Loads the first scene, as the player does at start.</summary>
        public static void LoadScene(string name) { Engine.Load(name, new List<GameObject>()); }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>The mouse button goes down in the next frame.</summary>
        public static void Press() { Engine.mousePressed = true; }

        /// <summary>What GUILayout.Label showed in the last frame.</summary>
        public static IReadOnlyList<string> Labels { get { return Engine.labels; } }

        /// <summary>Back to nothing: no objects, assets, scenes, time, tweens or loaded PlayerPrefs.</summary>
        public static void Reset()
        {
            Engine.objects.Where(o => o.transform.parent == null).ToList().ForEach(Engine.Remove);
            Engine.destroys.Clear();
            Engine.invokes.Clear();
            Engine.nextFrame.Clear();
            Engine.scenes.Clear();
            Engine.labels.Clear();
            Engine.loading = null;
            Engine.depth = Engine.frame = 0;
            Engine.mousePressed = false;
            Resources.assets.Clear();
            Time.time = Time.fixedTime = 0;
            PlayerPrefs.prefs = null;
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        internal static float fixedTime;
        /// <summary>
        /// Fixed at 1/60 s here, while in Unity deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Application
    {
        /// <summary>
        /// Setting this changes nothing here, while in Unity it sets the frame rate the player aims
        /// for.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Settable and the current directory here, while Unity's is read-only and a per-platform
        /// data folder.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Directory.GetCurrentDirectory();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Any index gives a touch here, while Unity throws for an index at or above touchCount.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress reaches 0.9 once a frame has run; the scene starts at the end of the frame in which activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.loading = new AsyncOperation { scene = sceneName };
        }
    }
}
