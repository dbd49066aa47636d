// Stand-in for the Unity engine's player loop: what the host calls to register scenes, load them
// and run frames, and the lifecycle, coroutines, Destroy and scene loading behind the game's
// scripts. Also Time, SceneManager and the yield instructions. Plain stand-in, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> built;
        static int suspended, nextOrder, pendingScene = -1;
        static double fixedAccumulator;

        /// <summary>Where Debug.Log lines, scene loads and caught exceptions are written.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<string> SceneNames => scenes.Select(s => s.name).ToList();

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Destroys every object and forgets the scenes, time and pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            objects.Clear(); scenes.Clear(); destroyQueue.Clear(); coroutines.Clear();
            pendingScene = ActiveSceneIndex = -1;
            fixedAccumulator = 0;
            QuitRequested = false;
            Time.Reset();
            Physics2D.Reset();
            Random.InitState(0);
        }

        /// <summary>Loads scene 0 at once.</summary>
        public static void Start() => LoadNow(0);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Time.fixedSteps++;
                ForEachRunning("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                ResumeCoroutines(true);
                Time.inFixedStep = false;
            }
            RunStarts();
            ForEachRunning("Update");
            ResumeCoroutines(false);
            ProcessDestroys();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadNow(index);
                ProcessDestroys();
            }
        }

        internal static int Register(GameObject go)
        {
            objects.Add(go);
            built?.Add(go);
            return nextOrder++;
        }

        public static GameObject[] LiveObjects() => objects.Where(go => !go.destroyed).ToArray();

        static GameObject[] Roots() => LiveObjects().Where(go => go.transform.parent is null).ToArray();

        static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Subtree(c.gameObject)));

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go) => go.components.OfType<MonoBehaviour>().ToArray();

        /// <summary>Brings each behaviour under go in line with its object's activity: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || go.destroyed) return;
            foreach (GameObject g in Subtree(go).ToArray())
            {
                foreach (MonoBehaviour mb in Behaviours(g))
                {
                    if (mb.destroyed) continue;
                    if (g.activeInHierarchy && !mb.awoken)
                    {
                        mb.awoken = true;
                        Call(mb, "Awake");
                    }
                    bool on = mb.enabled && !mb.Dead && g.activeInHierarchy;
                    if (on && !mb.onEnableCalled)
                    {
                        mb.onEnableCalled = true;
                        Call(mb, "OnEnable");
                    }
                    else if (!on && mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                    if (!g.activeInHierarchy) StopCoroutines(mb);
                }
            }
        }

        static void RunStarts()
        {
            foreach (GameObject go in LiveObjects())
                foreach (MonoBehaviour mb in Behaviours(go))
                    if (mb.onEnableCalled && !mb.started && !mb.Dead)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
        }

        static void ForEachRunning(string method)
        {
            foreach (GameObject go in LiveObjects())
                foreach (MonoBehaviour mb in Behaviours(go))
                    if (mb.started && mb.onEnableCalled && !mb.Dead) Call(mb, method);
        }

        /// <summary>Calls the named method, of any access, declared on the behaviour's type or a base.</summary>
        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                // Only a method with exactly as many parameters as args is found, so a message
                // method that omits the parameter Send passes is never called here, though Unity
                // also calls that form.
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                methods[(type, method)] = info;
            }
            if (info == null) return;
            try { info.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(type.Name + "." + method, e.InnerException); }
        }

        static void Report(string where, Exception e) => Output("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);

        /// <summary>Sends a message to every behaviour on the object that declares it.</summary>
        internal static void Send(GameObject go, string method, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in Behaviours(go))
                if (!mb.Dead) Call(mb, method, arg);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj) destroyQueue.Add((obj, Time.timeAsDouble + delay));
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.at <= Time.timeAsDouble + 1e-6).ToList();
            destroyQueue.RemoveAll(due.Contains);
            foreach (var d in due) DestroyNow(d.obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c)
            {
                if (c is MonoBehaviour single) Teardown(single);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            GameObject[] all = Subtree(go).ToArray();
            foreach (GameObject g in all)
                foreach (MonoBehaviour mb in Behaviours(g)) Teardown(mb);
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component part in g.components) part.destroyed = true;
                objects.Remove(g);
            }
        }

        static void Teardown(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        internal static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) Output("Scene '" + name + "' is not registered");
            else pendingScene = index;
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) Output("Scene " + index + " is not registered");
            else pendingScene = index;
        }

        static void LoadNow(int index)
        {
            foreach (GameObject go in Roots())
                if (!go.dontDestroy) DestroyNow(go);
            ActiveSceneIndex = index;
            Output("[scene] " + scenes[index].name);
            built = new List<GameObject>();
            Suspend();
            try { scenes[index].build(); }
            finally { Resume(); }
            List<GameObject> made = built;
            built = null;
            foreach (GameObject go in made)
                if (go.transform.parent is null) Refresh(go);
        }

        /// <summary>Holds off Awake and OnEnable until the matching Resume, as while a scene is built.</summary>
        internal static void Suspend() => suspended++;
        internal static void Resume() => suspended--;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Output("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null) co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.Dead || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                bool ready = co.wait switch
                {
                    Coroutine.Wait.Fixed => fixedStep && Time.fixedSteps > co.mark,
                    Coroutine.Wait.Frame => !fixedStep && Time.frameCount > co.mark,
                    Coroutine.Wait.Scaled => !fixedStep && Time.timeAsDouble >= co.until - 1e-6,
                    _ => !fixedStep && Time.unscaledTimeAsDouble >= co.until - 1e-6,
                };
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(co.owner.GetType().Name + " coroutine", e);
                return;
            }
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Scaled;
                    co.until = Time.timeAsDouble + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co.wait = Coroutine.Wait.Realtime;
                    co.until = Time.unscaledTimeAsDouble + w.seconds;
                    break;
                case WaitForFixedUpdate _:
                    co.wait = Coroutine.Wait.Fixed;
                    co.mark = Time.fixedSteps;
                    break;
                // Any other yielded value, including a Coroutine or a nested IEnumerator, waits a
                // single frame here, whereas Unity waits for a yielded coroutine to finish.
                default:
                    co.wait = Coroutine.Wait.Frame;
                    co.mark = Time.frameCount;
                    break;
            }
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static int fixedSteps;
        internal static double timeAsDouble, unscaledTimeAsDouble;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// This is fixed at 0.02 and read-only, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Each frame counts as exactly FrameTime of real time, however long it took on the host,
        /// unlike Unity, which measures the real time between frames.
        /// </summary>
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : Engine.FrameTime * timeScale;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            timeAsDouble += (double)Engine.FrameTime * timeScale;
            unscaledTimeAsDouble += Engine.FrameTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            frameCount = fixedSteps = 0;
            timeAsDouble = unscaledTimeAsDouble = 0;
            inFixedStep = false;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Scaled, Realtime, Fixed }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Wait wait;
        internal double until;
        internal int mark;
        internal bool done;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene
        {
            buildIndex = Engine.ActiveSceneIndex,
            name = Engine.ActiveSceneIndex < 0 ? null : Engine.SceneNames[Engine.ActiveSceneIndex],
        };
    }
}
