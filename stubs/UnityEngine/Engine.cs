// Stand-in for the Unity engine (headless): the harness (Engine), frame loop, lifecycle, coroutines, Time, Input, Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static bool InFrame { get; private set; }
        // Exceptions thrown by game code inside messages/coroutines are logged (as Unity does) and kept here.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action Booted;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<Action> posted = new List<Action>();
        internal static double time, unscaledTime, deltaTime, unscaledDeltaTime;
        internal static float timeScale = 1f;
        internal static int frameCount;
        internal static string pendingScene;

        public static void Boot(string dataDir)
        {
            // OnDestroy handlers may create objects: repeat, then drop whatever is left
            for (int i = 0; i < 5 && roots.Count > 0; i++) foreach (var r in roots.ToArray()) DestroyNow(r);
            foreach (var r in roots) r.destroyed = true;
            roots.Clear(); coroutines.Clear(); destroyQueue.Clear(); posted.Clear();
            Exceptions.Clear();
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0;
            QuitRequested = false; pendingScene = null; InFrame = false;
            Input.Reset();
            Resources.ClearCache();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            PlayerPrefs.Reload();
            Booted?.Invoke();
        }

        public static void Post(Action a) { lock (posted) posted.Add(a); }

        public static void UnitySendMessage(string objectName, string method, string arg)
        {
            Post(() =>
            {
                var go = GameObject.Find(objectName);
                if (go == null) { Log("UnitySendMessage: object " + objectName + " not found"); return; }
                go.SendMessage(method, arg);
            });
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < n && !QuitRequested; i++) Step(dt);
        }

        public static void Step(float dt = 1f / 30f)
        {
            if (InFrame) throw new InvalidOperationException("Engine.Step called inside a frame");
            InFrame = true;
            try
            {
                frameCount++;
                unscaledDeltaTime = dt; unscaledTime += dt;
                deltaTime = dt * timeScale; time += deltaTime;

                List<Action> now;
                lock (posted) { now = posted; posted = new List<Action>(); }
                foreach (var a in now) Guard(a);

                Input.NextFrame();
                WWW.PollAll();

                // Start for new behaviours (repeated for behaviours created by a Start), then Update
                for (int pass = 0; pass < 10; pass++)
                {
                    var fresh = Behaviours().Where(b => !b.started).ToList();
                    if (fresh.Count == 0) break;
                    foreach (var b in fresh)
                        if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Guard(() => Messages.Call(b, "Start")); }
                }
                foreach (var b in Behaviours())
                    if (b.started && b.isActiveAndEnabled && !b.destroyed) Guard(() => Messages.Call(b, "Update"));

                foreach (var co in coroutines.ToArray())
                {
                    if (co.done) continue;
                    if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                    if (co.Ready()) co.Advance();
                }
                coroutines.RemoveAll(c => c.done);

                foreach (var b in Behaviours())
                    if (b.started && b.isActiveAndEnabled && !b.destroyed) Guard(() => Messages.Call(b, "LateUpdate"));

                // end of frame: destroy, then a requested scene load
                var due = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var d in due) DestroyNow(d);
                if (pendingScene != null) { string s = pendingScene; pendingScene = null; UnityEngine.SceneManagement.SceneManager.LoadNow(s); }
            }
            finally { InFrame = false; }
        }

        // live, awake MonoBehaviours in hierarchy order
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabledField && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { ReportException(e); }
        }
        internal static void ReportException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void RegisterRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void UnregisterRoot(GameObject go) => roots.Remove(go);
        internal static IEnumerable<GameObject> LiveRoots() => roots.Where(r => !r.destroyed && !r.building && !r.isTemplate).ToArray();
        public static IEnumerable<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in LiveRoots()) Walk(r, list);
            return list;
        }
        static void Walk(GameObject go, List<GameObject> list)
        {
            if (go.destroyed) return;
            list.Add(go);
            foreach (var c in go.transform.children.ToArray()) Walk(c.gameObject, list);
        }

        internal static void RequestDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsDead(obj)) return;
            if (obj is GameObject go)
            {
                bool live = go.IsLive;
                if (live && go.activeInHierarchy)
                    foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                        if (mb.awoken && mb.enabledField && mb.gameObject.activeInHierarchy) Guard(() => Messages.Call(mb, "OnDisable"));
                var all = go.GetComponentsInChildren<Component>(true);
                if (live)
                    foreach (var c in all)
                        if (c is MonoBehaviour mb && mb.awoken) Guard(() => Messages.Call(mb, "OnDestroy"));
                foreach (var c in all) { if (c is MonoBehaviour mb) mb.StopAllCoroutines(); c.destroyed = true; }
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
                go.destroyed = true;
                var p = go.transform.parentField;
                if (p != null) p.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    bool live = mb.gameObject.IsLive;
                    if (live && mb.awoken && mb.enabledField && mb.gameObject.activeInHierarchy) Guard(() => Messages.Call(mb, "OnDisable"));
                    if (live && mb.awoken) Guard(() => Messages.Call(mb, "OnDestroy"));
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // Harness helpers to press UI.
        // Clicks a Button (if interactable) or the IPointerClickHandlers on the object.
        public static bool Click(GameObject go, Vector2? screenPoint = null) => UnityEngine.EventSystems.Pointer.Click(go, screenPoint);
        public static GameObject HitTest(Vector2 screenPoint) => UnityEngine.EventSystems.Pointer.HitTest(screenPoint);
        // True when a CanvasGroup on t or above it keeps clicks from it.
        public static bool Blocked(Transform t) => UnityEngine.EventSystems.Pointer.Blocked(t);
    }

    // Awake/OnEnable/OnDisable when objects become (in)active.
    internal static class Lifecycle
    {
        public static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) AwakeComponent(mb);
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }
        public static void AwakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Engine.Guard(() => Messages.Call(mb, "Awake"));
            }
            if (mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy) Engine.Guard(() => Messages.Call(mb, "OnEnable"));
        }
        public static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabledField && !mb.destroyed)
                {
                    Engine.Guard(() => Messages.Call(mb, "OnDisable"));
                    mb.StopAllCoroutines();
                }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waiting;
        int waitFrame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner; stack.Push(routine);
        }
        internal void Stop() { done = true; stack.Clear(); owner.coroutines.Remove(this); }

        internal bool Ready()
        {
            switch (waiting)
            {
                case null: return Engine.frameCount > waitFrame;
                case WaitForSeconds _: return Engine.time + 1e-6 >= resumeAt;
                case WWW w: return w.isDone;
                case Coroutine c: return c.done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return Engine.frameCount > waitFrame;
            }
        }

        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.ReportException(e); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object cur = top.Current;
                waiting = cur; waitFrame = Engine.frameCount;
                switch (cur)
                {
                    case WaitForSeconds ws: resumeAt = Engine.time + ws.seconds; return;
                    case CustomYieldInstruction cy: if (cy.keepWaiting) return; continue;
                    case IEnumerator e: stack.Push(e); continue;
                    default: return;
                }
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => (float)Engine.deltaTime;
        public static float unscaledDeltaTime => (float)Engine.unscaledDeltaTime;
        /// <summary>
        /// Sums the step lengths passed to Engine.Step rather than reading a real clock as Unity
        /// does, so it advances only while frames are stepped and stands still between them.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = Math.Max(0f, value); }
    }

    /// <summary>
    /// Lacks Unity's Stationary phase, so Ended and Canceled have the values 2 and 3 here rather
    /// than 3 and 4 as in Unity.
    /// </summary>
    public enum TouchPhase { Began, Moved, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only Escape is defined, with the same value 27 it has in Unity; Unity's KeyCode has many
    /// more keys.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    // Input as injected by the harness; every injection applies from the next Engine.Step.
    public static class Input
    {
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static bool nextMouse, mouse, prevMouse;
        
        static Touch[] nextTouches = new Touch[0], touches = new Touch[0];

        public static void InjectKeyDown(KeyCode k) => nextKeys.Add(k);
        public static void InjectMouse(Vector2 pos, bool down) => nextMouse = down;
        public static void InjectTouches(params Touch[] t) => nextTouches = t ?? new Touch[0];

        internal static void Reset()
        {
            nextKeys.Clear(); keysDown.Clear(); nextMouse = mouse = prevMouse = false;
            nextTouches = touches = new Touch[0];
        }
        internal static void NextFrame()
        {
            keysDown.Clear(); foreach (var k in nextKeys) keysDown.Add(k); nextKeys.Clear();
            prevMouse = mouse; mouse = nextMouse;
            touches = nextTouches; nextTouches = new Touch[0];
        }

        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        /// <summary>
        /// Only button 0 is tracked here, so asking for button 1 or 2 always gives false, while
        /// Unity reports those buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int b) => b == 0 && mouse && !prevMouse;
        public static bool GetMouseButtonUp(int b) => b == 0 && !mouse && prevMouse;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at a fixed 1080 by 1920 instead of the size of a real display as in Unity.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The new size applies at once and the full-screen flag is ignored, whereas Unity applies
        /// a resolution change only after the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }
}
