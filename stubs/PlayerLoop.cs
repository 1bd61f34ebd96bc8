// Stand-in for Unity's player loop, scenes, time, coroutines, logging and application (Time,
// WaitForSeconds, Debug, Application, SceneManager). Not Unity: StandIn is the stand-in's own surface,
// through which the start and the tests register scenes and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class StandIn
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject target, double at)> doomed = new List<(GameObject, double)>();
        static bool loading;
        internal static double clock, fixedClock;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double wakeAt;
            public int frame;
        }

        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>A fresh engine: no scenes, objects or coroutines; time, audio and input state at their start.</summary>
        public static void Reset()
        {
            Clear();
            scenes.Clear();
            clock = fixedClock = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            AudioSettings.dspTime = 0;
            AudioListener.pause = false;
        }

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>Takes an object out of the scene: a template for Instantiate, whose scripts don't run.</summary>
        public static GameObject Prefab(GameObject template)
        {
            roots.Remove(template);
            return template;
        }

        internal static void Load(string scene)
        {
            if (!scenes.TryGetValue(scene, out Action build))
            {
                Debug.LogError($"Scene '{scene}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Clear();
            loading = true;
            build();
            loading = false;
            foreach (GameObject root in roots.ToList()) Activate(root);
        }

        static void Clear()
        {
            foreach (GameObject root in roots.ToList())
            {
                Deactivate(root);
                Kill(root);
            }
            routines.Clear();
            doomed.Clear();
        }

        /// <summary>Whether scripts on this object run: it is active, in the scene and the scene is loaded.</summary>
        internal static bool Runs(GameObject go)
        {
            Transform top = go.transform;
            while (top.parent != null) top = top.parent;
            return !loading && go.activeInHierarchy && !go.destroyed && roots.Contains(top.gameObject);
        }

        /// <summary>Awake (once) and OnEnable on every script under an object that has become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!Runs(go)) return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList()) behaviour.Enable();
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        /// <summary>OnDisable on every script under a running object that is about to be hidden or destroyed.</summary>
        internal static void Deactivate(GameObject go)
        {
            if (!Runs(go)) return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("OnDisable");
            foreach (Transform child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        /// <summary>Every active, live object in the scene, parents before children.</summary>
        internal static IEnumerable<GameObject> Live()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (!go.activeSelf || go.destroyed) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();

        /// <summary>Advances the game by this many seconds of real time, in frames of FrameTime.</summary>
        public static void Advance(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step(seconds / frames);
        }

        /// <summary>One frame: audio, Start, FixedUpdate, Update, coroutines, then the frame's destroys.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            clock += Time.deltaTime;
            AudioSettings.dspTime += dt;
            foreach (AudioSource source in Live().SelectMany(go => go.components).OfType<AudioSource>().ToList()) source.Tick(dt);

            for (List<MonoBehaviour> fresh; (fresh = Behaviours().FindAll(b => !b.started)).Count > 0;)
                foreach (MonoBehaviour behaviour in fresh)
                {
                    behaviour.started = true;
                    if (behaviour.Send("Start") is IEnumerator routine) StartCoroutine(behaviour, routine);
                }

            // Objects made or shown from here on are started next frame; the ones hidden on the way are skipped.
            List<MonoBehaviour> running = Behaviours();
            Time.deltaTime = Time.fixedDeltaTime;
            for (; fixedClock + Time.fixedDeltaTime <= clock; fixedClock += Time.fixedDeltaTime)
                foreach (MonoBehaviour behaviour in running)
                    if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) behaviour.Send("FixedUpdate");
            Time.deltaTime = dt * Time.timeScale;

            foreach (MonoBehaviour behaviour in running)
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) behaviour.Send("Update");

            foreach (Routine routine in routines.ToList())
                if (routine.frame < Time.frameCount && clock >= routine.wakeAt) Resume(routine);
            routines.RemoveAll(r => r.stack.Count == 0 || r.owner.gameObject.destroyed);

            foreach (var entry in doomed.ToList())
                if (entry.at <= clock)
                {
                    doomed.Remove(entry);
                    Deactivate(entry.target);
                    Kill(entry.target);
                }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner };
            routine.stack.Push(body);
            Resume(routine);
            if (routine.stack.Count > 0) routines.Add(routine);
        }

        /// <summary>Runs a coroutine to its next wait: null waits a frame, WaitForSeconds scaled time, an IEnumerator runs nested.</summary>
        static void Resume(Routine routine)
        {
            while (routine.stack.Count > 0 && !routine.owner.gameObject.destroyed)
            {
                IEnumerator top = routine.stack.Peek();
                if (!top.MoveNext())
                {
                    routine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    routine.stack.Push(nested);
                    continue;
                }
                routine.frame = Time.frameCount;
                routine.wakeAt = clock + (top.Current is WaitForSeconds wait ? wait.seconds : 0);
                return;
            }
        }

        internal static void Destroy(GameObject target, float delay) => doomed.Add((target, clock + delay));

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Transform child in go.transform.children) Kill(child.gameObject);
            if (go.transform.parent == null) roots.Remove(go);
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)StandIn.clock;
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the registered scene of that name in place of the current one.</summary>
        public static void LoadScene(string sceneName) => StandIn.Load(sceneName);
    }
}
