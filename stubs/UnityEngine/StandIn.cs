// Stand-in for the Unity engine's player loop and test controls: StandIn (not a Unity class) steps frames, registers scenes, prefabs and resources, and feeds input, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
    public struct LoggedError
    {
        public LogType Type;
        public string Message;

        public override string ToString() => "[" + Type + "] " + Message;
    }

    public static class StandIn
    {
        private static readonly List<LoggedError> _errors = new List<LoggedError>();
        private static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static bool _paused;

        // ---- frame loop ----

        public static bool InStep { get; private set; }

        // One frame: Start, the device's messages, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines,
        // deferred Destroy, then the scene loads asked for during the frame.
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (InStep)
            {
                throw new InvalidOperationException("StandIn.Step called from inside a frame.");
            }
            InStep = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                RunStarts();
                StandInDevice.Deliver();
                if (deltaTime > 0f)
                {
                    Send(Message.FixedUpdate, true);
                }
                Triggers.Step();
                Send(Message.Update, true);
                RunInvokes();
                Animator.SendEvents();
                Coroutines.RunPhase(false);
                AsyncOperation.PollAll();
                Send(Message.LateUpdate, true);
                Coroutines.RunPhase(true);
                Engine.FlushDestroys();
                SceneLoader.ProcessQueue(true);
                Input.EndFrame();
            }
            finally
            {
                InStep = false;
            }
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        // Steps until the condition holds or maxFrames pass; tells whether it held.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step(deltaTime);
            }
            return condition();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Engine.LiveBehaviours())
                {
                    if (!mb._started && mb._enableSent && !mb._destroyed)
                    {
                        mb._started = true;
                        any = true;
                        Messages.Send(mb, Message.Start);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void Send(Message message, bool startedOnly, object argument = null)
        {
            foreach (MonoBehaviour mb in Engine.LiveBehaviours())
            {
                if (mb._enableSent && !mb._destroyed && (!startedOnly || mb._started))
                {
                    Messages.Send(mb, message, argument);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Engine.LiveBehaviours())
            {
                if (mb._invokes.Count == 0 || mb._destroyed || !mb._gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Invocation inv in mb._invokes.ToArray())
                {
                    if (inv.Due > Time.time || !mb._invokes.Contains(inv))
                    {
                        continue;
                    }
                    if (inv.RepeatRate > 0f)
                    {
                        inv.Due += inv.RepeatRate;
                    }
                    else
                    {
                        mb._invokes.Remove(inv);
                    }
                    if (!Messages.SendByName(mb, inv.MethodName, null))
                    {
                        Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.MethodName + " couldn't be called.");
                    }
                }
            }
        }

        // Sends OnApplicationPause(paused) (and OnApplicationFocus(!paused)) as a device would on going to the background.
        public static void Pause(bool paused)
        {
            _paused = paused;
            Send(Message.OnApplicationPause, false, paused);
            Send(Message.OnApplicationFocus, false, !paused);
        }

        public static bool Paused => _paused;

        public static void Focus(bool focused) => Send(Message.OnApplicationFocus, false, focused);

        internal static void SendQuit() => Send(Message.OnApplicationQuit, false);

        // Everything goes (DontDestroyOnLoad objects and prefab assets too), the scenes start from an empty
        // default one (registered scenes stay registered), Time starts at zero, the log of errors is emptied.
        public static void Reset()
        {
            Engine.Reset();
            Coroutines.Reset();
            Triggers.Reset();
            SceneLoader.Reset();
            AsyncOperation.ResetAll();
            Time.Reset();
            Input.ResetState();
            _errors.Clear();
            _resources.Clear();
            QuitRequested = false;
            _paused = false;
            PlayerPrefs.Unload();
            Application._openedUrls.Clear();
        }

        // ---- scenes, prefabs, resources ----

        // Registers a scene; its build index is the registration order. The action builds the scene's objects.
        public static void RegisterScene(string name, Action build) => SceneLoader.Register(name, build);

        // Loads a scene now (outside a frame) or at the end of the current frame.
        public static void LoadScene(string name) => SceneManagement.SceneManager.LoadScene(name);

        // A prefab asset: in no scene, gets no messages, survives scene loads; Instantiate copies it into the active scene.
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            GameObject go = new GameObject(name, rect ? new RectTransform() : new Transform());
            Engine.AddRoot(go, SceneData.Assets);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    go.AddComponent(t);
                }
            }
            return go;
        }

        public static bool IsPrefabAsset(GameObject go) => go != null && ReferenceEquals(go.RootScene, SceneData.Assets);

        public static void RegisterResource(string path, Object asset) => _resources[Normalize(path)] = asset;

        internal static IDictionary<string, Object> Resources => _resources;

        internal static string Normalize(string path)
        {
            path = (path ?? string.Empty).Replace('\\', '/').Trim('/');
            return path;
        }

        // ---- log ----

        // Errors, assertions and exceptions logged through Debug since the start or the last Reset.
        public static int ErrorsLogged => _errors.Count;

        public static IReadOnlyList<LoggedError> Errors => _errors;

        public static void ClearErrors() => _errors.Clear();

        // Whether Debug writes its lines to the console (on by default).
        public static bool EchoLog { get; set; } = true;

        internal static void RecordError(LogType type, string message)
        {
            lock (_errors)
            {
                _errors.Add(new LoggedError { Type = type, Message = message });
            }
        }

        // ---- application ----

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // Host redirection for WWW and UnityWebRequest: "name" or "name:port" -> "host:port".
        // Filled from STANDIN_HOSTS="name=host:port;name2=host:port" at start; tests may edit it.
        // Blocks until the WWW and UnityWebRequest requests sent so far are answered (they run on background
        // tasks, while frames take no real time); tells whether all were answered within the time.
        public static bool WaitForWebRequests(float timeoutSeconds = 30f) => Networking.WebTransport.WaitAll(TimeSpan.FromSeconds(timeoutSeconds));

        public static Dictionary<string, string> Hosts => Networking.WebTransport.Hosts;

        // ---- input ----

        // A key pressed and released within the next frame: GetKeyDown, GetKey and GetKeyUp see it in that frame.
        public static void PressKey(KeyCode key) => Input.Tap(key);

        // A key held down from the next frame until released.
        public static void HoldKey(KeyCode key, bool held) => Input.Hold(key, held);

        // A click of a mouse button at a screen position in the next frame.
        public static void ClickMouse(int button, Vector3 position)
        {
            Input.mousePosition = position;
            Input.Tap(KeyCode.Mouse0 + button);
        }

        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);

        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
