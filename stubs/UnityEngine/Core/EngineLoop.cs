// Stand-in for the Unity engine (UnityEngine): the frame loop and the host's side of the engine
// (start, frames, input, pause, quit). Unity's "magic" methods are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static GameObject owner;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        internal static readonly List<(string name, AsyncOperation operation, int frame)> loads = new List<(string, AsyncOperation, int)>();
        internal static readonly List<System.Action> nextFrame = new List<System.Action>();
        static readonly List<(Event e, int finger)> input = new List<(Event, int)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        public static bool QuitRequested { get; internal set; }

        // Exceptions thrown by the game's callbacks (logged and skipped, as Unity does).
        public static List<Exception> Errors { get; } = new List<Exception>();

        // Resets every engine state and opens an empty scene (a "Main Camera" tagged MainCamera).
        public static void Start(string persistentDataPath, string dataPath)
        {
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); components.Clear(); routines.Clear(); doomed.Clear(); loads.Clear(); nextFrame.Clear(); input.Clear(); Errors.Clear();
            QuitRequested = false;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.dataPath = dataPath;
            Application.levels.Clear();
            Application.levels.Add(Application.loadedLevelName = "");
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Load();
            AndroidJavaObject.PayResult = "fail"; AndroidJavaObject.ChannelName = "0";
            AndroidJavaObject.InstalledClient = null;
            NewScene();
        }

        // One frame of 1/30 s.
        public static void Frame()
        {
            var events = input.ToArray();
            input.Clear();
            Input.Apply(events);
            Time.Advance();
            System.Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (System.Action action in actions) action();
            for (bool more = true; more;)
            {
                more = false;
                foreach (Component c in components.ToArray())
                    if (!c.started && Runs(c, false)) { c.started = more = true; Call(c, "Start"); }
            }
            // Unity runs FixedUpdate on its own fixed timestep, which can mean zero or several
            // calls in one frame; here it runs exactly once per frame, just before Update.
            Each("FixedUpdate");
            Each("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.handle.done) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) r.handle.done = true;
                else if (r.Ready) Step(r);
            }
            routines.RemoveAll(r => r.handle.done);
            Each("LateUpdate");
            GUIRecorder.BeginFrame();
            // Unity sends a Layout event ahead of every other event it dispatches to OnGUI; here
            // there is a single Layout pass, then each queued event, then Repaint. Every pass runs
            // with freshly reset GUI state.
            var passes = new List<Event> { new Event { type = EventType.Layout } };
            foreach (var queued in events) passes.Add(queued.e);
            passes.Add(new Event { type = EventType.Repaint });
            foreach (Event e in passes)
            {
                Event.current = e;
                GUI.ResetForEvent();
                Each("OnGUI");
            }
            foreach (var d in doomed.ToArray())
                if (d.due <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
            foreach (var load in loads.ToArray())
                if (load.frame <= Time.frameCount) { loads.Remove(load); LoadLevel(load.name, load.operation); }
            objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
            if (QuitRequested) Quit();
        }

        public static void MouseDown(int button, float x, float y) => Queue(EventType.MouseDown, button, x, y);
        public static void MouseUp(int button, float x, float y) => Queue(EventType.MouseUp, button, x, y);
        public static void MouseMove(float x, float y) => Queue(EventType.MouseMove, 0, x, y);
        public static void TouchBegin(int fingerId, float x, float y) => Queue(EventType.MouseDown, 0, x, y, fingerId);
        public static void TouchMove(int fingerId, float x, float y) => Queue(EventType.MouseDrag, 0, x, y, fingerId);
        public static void TouchEnd(int fingerId) => Queue(EventType.MouseUp, 0, 0, 0, fingerId);
        public static void KeyDown(KeyCode key) => input.Add((new Event { type = EventType.KeyDown, keyCode = key }, -1));
        public static void KeyUp(KeyCode key) => input.Add((new Event { type = EventType.KeyUp, keyCode = key }, -1));

        public static void TypeText(string text)
        {
            foreach (char c in text) input.Add((new Event { type = EventType.KeyDown, character = c }, -1));
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void Quit() => Broadcast("OnApplicationQuit");

        // Input is kept as the IMGUI events it becomes (a touch also names its finger).
        static void Queue(EventType type, int button, float x, float y, int finger = -1) =>
            input.Add((new Event { type = type, button = button, mousePosition = new Vector2(x, y) }, finger));

        internal static void NewScene()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
        }

        internal static void LoadLevel(string name, AsyncOperation operation)
        {
            foreach (GameObject go in objects.ToArray())
                if (go && go.transform.parent == null && !go.keep) DestroyNow(go);
            NewScene();
            if (!Application.levels.Contains(name)) Application.levels.Add(name);
            Application.loadedLevelName = name;
            if (operation != null) { operation.progress = 1f; operation.isDone = true; }
            Broadcast("OnLevelWasLoaded", Application.loadedLevel);
        }

        internal static void Broadcast(string method, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c.awoken && c && c.gameObject.activeInHierarchy) Call(c, method, value);
        }

        static bool Runs(Component c, bool started) =>
            c && c.awoken && c.started == started && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Each(string method)
        {
            foreach (Component c in components.ToArray()) if (Runs(c, true)) Call(c, method);
        }

        internal static void Awaken(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
            if (c && (!(c is Behaviour b) || b.enabled)) Call(c, "OnEnable");
        }

        // Wakes (or enables / disables) the components of an object and of its children that change state.
        internal static void Activate(GameObject go, bool on)
        {
            if (on != go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Transform) continue;
                if (on && !c.awoken) Awaken(c);
                else if (c.awoken && (!(c is Behaviour b) || b.enabled)) Call(c, on ? "OnEnable" : "OnDisable");
            }
            foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Activate(t.gameObject, on);
        }

        internal static void DestroyNow(Object obj)
        {
            // Unity logs an error when asked to destroy a Transform; this stub returns without a
            // message. A Transform goes only when its GameObject is destroyed.
            if (!obj || obj is Transform) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // Calls the method of that name (with value if it takes one argument) on every component of the object.
        internal static void Send(GameObject go, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform)) received |= Call(c, method, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static bool Call(Component c, string method, object value = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo[] found))
            {
                found = new MethodInfo[2];
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == method && n < 2 && found[n] == null) found[n] = m;
                    }
                methods[(type, method)] = found;
            }
            MethodInfo call = value != null && found[1] != null ? found[1] : found[0];
            if (call == null) return false;
            try
            {
                object result = call.Invoke(c, call.GetParameters().Length == 1 ? new[] { value } : null);
                // Here any callback that returns an IEnumerator is started as a coroutine. Unity
                // allows this only for some messages, such as Start, and reports an error for
                // Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartRoutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return true;
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle = new Coroutine();
            public object wait;
            public int frame;
            public float until;

            // Never resumed in the frame it yielded; then as soon as what it waits for is done.
            public bool Ready => Time.frameCount > frame && wait switch
            {
                WaitForSeconds _ => Time.time >= until,
                WWW w => w.isDone,
                AsyncOperation o => o.isDone,
                Coroutine co => co.done,
                _ => true
            };
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        // Runs the coroutine (and the coroutines it yields) up to its next wait.
        static void Step(Routine r)
        {
            while (!r.handle.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); r.handle.done = true; return; }
                if (!more)
                {
                    r.stack.Pop();
                    r.handle.done = r.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator inner) { r.stack.Push(inner); continue; }
                r.wait = top.Current;
                r.frame = Time.frameCount;
                if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
                return;
            }
        }
    }
}
