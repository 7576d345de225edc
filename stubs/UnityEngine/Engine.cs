// Stand-in for the Unity engine: the player loop and the host's side (Engine), with Time, Input and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;
        /// <summary>
        /// Set by the host in this stub; Unity's Application.platform reports the platform that is
        /// actually running.
        /// </summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxEditor;
        public static string InstallerName;
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();        // creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();       // start order
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static int suspend;  // above 0 while a scene is built: nothing wakes until it is whole
        internal static int frame, pendingLoad = -1, loadedLevel = -1;
        internal static double gameTime;

        // Live scene objects (not destroyed, not assets) in creation order; a snapshot.
        internal static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.destroyed && !g.IsAsset).ToList();

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        public static void RegisterPrefab(string name, Object asset)
        {
            prefabs[name] = asset;
        }

        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { assetRoot = true };
        }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out KeyValuePair<string, Action> scene))
            {
                Debug.LogError("Scene " + index + " is not registered.");
                return;
            }

            FlushDestroy();

            foreach (GameObject g in Roots())
            {
                if (!g.assetRoot && !g.dontDestroy)
                {
                    DestroyNow(g);
                }
            }

            FlushDestroy();
            loadedLevel = index;
            suspend++;

            try
            {
                scene.Value();
            }
            finally
            {
                suspend--;
            }

            foreach (GameObject g in Roots())
            {
                Activated(g);
            }
        }

        static List<GameObject> Roots() => objects.Where(g => !g.destroyed && (object)g.transform.parentRaw == null).ToList();

        public static void Frame()
        {
            frame++;
            Input.Apply();
            gameTime += Time.deltaTime;

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.isStarted && b.isAwake && b.enabledFlag && Live(b))
                {
                    b.isStarted = true;
                    // The method's return value is dropped, so a Start declared as IEnumerator
                    // does not run as a coroutine in this stub, unlike Unity.
                    Send(b, b.messages.Start);
                }
            }

            if (Time.timeScale > 0)
            {
                // This stub calls FixedUpdate exactly once per frame whenever timeScale is above
                // 0; Unity calls it at steps of Time.fixedDeltaTime, so a frame may get none or
                // several.
                Each(m => m.FixedUpdate);
            }

            Each(m => m.Update);
            ResumeCoroutines();
            Each(m => m.LateUpdate);

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.wait == Coroutine.Wait.EndOfFrame)
                {
                    Step(c);
                }
            }

            FlushDestroy();

            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;

                try
                {
                    LoadScene(index);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            Input.Clear();
        }

        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));

            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.pendingDown.Add(key);
            Frame();
            Input.pendingUp.Add(key);
            Frame();
        }

        public static void TouchDown(Vector2 screenPoint)
        {
            Input.pendingTouch = 1;
            Input.pendingPosition = screenPoint;
            Frame();
        }

        public static void TouchUp(Vector2 screenPoint)
        {
            Input.pendingTouch = 2;
            Input.pendingPosition = screenPoint;
            Frame();
        }

        // The app going to the background (true) or coming back (false): OnApplicationFocus(false) then
        // OnApplicationPause(true), or OnApplicationPause(false) then OnApplicationFocus(true).
        public static void ApplicationPause(bool paused)
        {
            foreach (bool focusMessage in new[] { paused, !paused })
            {
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.isAwake && b.enabledFlag && Live(b))
                    {
                        Send(b, focusMessage ? b.messages.OnApplicationFocus : b.messages.OnApplicationPause, focusMessage ? !paused : paused);
                    }
                }
            }
        }

        public static void Reset()
        {
            pendingDestroy.Clear();

            foreach (GameObject g in Roots())
            {
                DestroyNow(g);
            }

            FlushDestroy();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            scenes.Clear();
            prefabs.Clear();
            openers.Clear();
            suspend = frame = 0;
            pendingLoad = loadedLevel = -1;
            gameTime = 0;
            Time.timeScale = 1f;
            Input.Reset();
            Platform = RuntimePlatform.LinuxEditor;
            InstallerName = null;
            QuitRequested = false;
            PlayerPrefs.ResetCache();
        }

        // ---- lifecycle ----

        internal sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationFocus;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

        internal static Messages MessagesOf(Type type)
        {
            if (!messageCache.TryGetValue(type, out Messages m))
            {
                Type[] none = Type.EmptyTypes, flag = { typeof(bool) };
                m = new Messages
                {
                    Awake = Find(type, "Awake", none), OnEnable = Find(type, "OnEnable", none), Start = Find(type, "Start", none),
                    FixedUpdate = Find(type, "FixedUpdate", none), Update = Find(type, "Update", none), LateUpdate = Find(type, "LateUpdate", none),
                    OnDisable = Find(type, "OnDisable", none), OnDestroy = Find(type, "OnDestroy", none),
                    OnApplicationPause = Find(type, "OnApplicationPause", flag), OnApplicationFocus = Find(type, "OnApplicationFocus", flag),
                };
                messageCache[type] = m;
            }

            return m;
        }

        static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);

                if (m != null)
                {
                    return m;
                }
            }

            return null;
        }

        // Game code's exceptions are logged and the loop goes on.
        static void Send(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            if (m == null)
            {
                return;
            }

            try
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        static void Each(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MethodInfo m = pick(b.messages);

                if (m != null && b.isStarted && b.enabledFlag && Live(b))
                {
                    Send(b, m);
                }
            }
        }

        // In the scene, active in hierarchy and not destroyed: only such objects get messages.
        internal static bool Live(GameObject g) => !g.destroyed && g.activeInHierarchy && !g.IsAsset;

        static bool Live(MonoBehaviour b) => !b.destroyed && Live(b.go);

        // The behaviours of the active part of a hierarchy, self first, depth first (the root's own
        // flag is not looked at: the caller knows whether the root is live).
        static List<MonoBehaviour> Collect(Transform t, List<MonoBehaviour> into = null)
        {
            into = into ?? new List<MonoBehaviour>();
            into.AddRange(t.go.components.OfType<MonoBehaviour>());

            foreach (Transform child in t.children.ToArray())
            {
                if (child.go.activeSelfFlag)
                {
                    Collect(child, into);
                }
            }

            return into;
        }

        static void Wake(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour b in list)
            {
                if (!b.isAwake && Live(b))
                {
                    b.isAwake = true;
                    Send(b, b.messages.Awake);
                }

                if (b.isAwake && b.enabledFlag && !b.enableSent && Live(b))
                {
                    b.enableSent = true;
                    Send(b, b.messages.OnEnable);
                }
            }
        }

        static void Sleep(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour b in list)
            {
                b.StopAllCoroutines();

                if (b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, b.messages.OnDisable);
                }
            }
        }

        // A new scene object (or a copy) is whole: wake it when it is live.
        internal static void Activated(GameObject g)
        {
            if (suspend == 0 && Live(g))
            {
                Wake(Collect(g.transform));
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && suspend == 0 && Live(b))
            {
                Wake(new List<MonoBehaviour> { b });
            }
        }

        // After SetActive or SetParent: OnEnable (and a first Awake) or OnDisable when liveness changed.
        internal static void LiveChanged(GameObject g, bool was)
        {
            bool now = Live(g);

            if (now != was && (!now || suspend == 0))
            {
                List<MonoBehaviour> list = Collect(g.transform);

                if (now)
                {
                    Wake(list);
                }
                else
                {
                    Sleep(list);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if ((object)b == null || !b.isAwake || !Live(b))
            {
                return;
            }

            if (b.enabledFlag != b.enableSent)
            {
                b.enableSent = b.enabledFlag;
                Send(b, b.enabledFlag ? b.messages.OnEnable : b.messages.OnDisable);
            }
        }

        // ---- destruction ----

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();

                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }

            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // OnDisable to enabled ones, OnDestroy to woken ones, then the object and all under it are gone.
        static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform)
            {
                return;
            }

            var gone = new List<Object>();
            var dying = new List<MonoBehaviour>();

            if (o is GameObject g)
            {
                foreach (Transform t in All(g.transform))
                {
                    gone.Add(t.go);
                    gone.AddRange(t.go.components);
                    dying.AddRange(t.go.components.OfType<MonoBehaviour>());
                }
            }
            else
            {
                gone.Add(o);

                if (o is MonoBehaviour b)
                {
                    dying.Add(b);
                }
            }

            Sleep(dying);

            foreach (MonoBehaviour b in dying)
            {
                if (b.isAwake && !b.destroyed)
                {
                    Send(b, b.messages.OnDestroy);
                }
            }

            if (o is GameObject root)
            {
                root.transform.parentRaw?.children.Remove(root.transform);
                root.transform.parentRaw = null;
            }
            else if (o is Component c)
            {
                c.go.components.Remove(c);
            }

            foreach (Object x in gone)
            {
                x.destroyed = true;
            }
        }

        static IEnumerable<Transform> All(Transform t)
        {
            yield return t;

            foreach (Transform child in t.children.ToArray())
            {
                foreach (Transform d in All(child))
                {
                    yield return d;
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }

            if (!Live(b))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }

            var c = new Coroutine { owner = b };
            c.stack.Push(routine);
            b.running.RemoveAll(x => x.done);
            b.running.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            c.lastFrame = frame;

            while (!c.done)
            {
                if (c.owner.destroyed)
                {
                    c.done = true;
                    return;
                }

                IEnumerator top = c.stack.Peek();
                bool more;

                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    c.done = true;
                    return;
                }

                if (c.done)
                {
                    return;
                }

                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }

                object y = top.Current;

                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }

                c.other = y as Coroutine;
                c.wait = y is WaitForSeconds ? Coroutine.Wait.Seconds : y is WaitForEndOfFrame ? Coroutine.Wait.EndOfFrame
                    : c.other != null ? Coroutine.Wait.Other : Coroutine.Wait.NextFrame;
                c.until = y is WaitForSeconds w ? gameTime + w.seconds : 0;
                return;
            }
        }

        // Each waiting coroutine whose wait is over runs once this frame; passes repeat so that one
        // waiting for a coroutine that ended in this pass can still run this frame.
        static void ResumeCoroutines()
        {
            bool ran = true;

            while (ran)
            {
                ran = false;

                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.done || c.lastFrame == frame || c.wait == Coroutine.Wait.EndOfFrame
                        || (c.wait == Coroutine.Wait.Seconds && gameTime < c.until - 1e-6)
                        || (c.wait == Coroutine.Wait.Other && !c.other.done))
                    {
                        continue;
                    }

                    Step(c);
                    ran = true;
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Always 1/30 s times timeScale in this stub, whatever time really passes; Unity measures
        /// the time between frames.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        /// <summary>
        /// Equal to deltaTime in this stub; Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float time => (float)Engine.gameTime;
    }

    // Fed by Engine.PressKey, TouchDown and TouchUp; mouse button 0 is the finger.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        internal static int pendingTouch; // 1 down, 2 up, in the next frame
        internal static Vector3 pendingPosition;
        internal static bool touchHeld, touchDown, touchUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only button 0 is ever down in this stub; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && touchDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && touchUp;
        public static bool GetMouseButton(int button) => button == 0 && touchHeld;

        internal static void Apply()
        {
            foreach (KeyCode k in pendingDown)
            {
                down.Add(k);
            }

            foreach (KeyCode k in pendingUp)
            {
                up.Add(k);
            }

            pendingDown.Clear();
            pendingUp.Clear();

            if (pendingTouch != 0)
            {
                mousePosition = pendingPosition;
                touchDown = pendingTouch == 1;
                touchUp = pendingTouch == 2;
                touchHeld = touchDown;
                pendingTouch = 0;
            }
        }

        internal static void Clear()
        {
            down.Clear();
            up.Clear();
            touchDown = touchUp = false;
        }

        internal static void Reset()
        {
            Clear();
            pendingDown.Clear();
            pendingUp.Clear();
            pendingTouch = 0;
            touchHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen in this stub; Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
