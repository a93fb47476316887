// Stand-in for the Unity engine's Debug log and Time: lines go to the console as "[Log] ...", "[Warning] ...", "[Error] ..." (exceptions in full) and to Application.logMessageReceived; errors are counted in StandIn.Errors; drawing calls draw nothing. Written for this project.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub, while Unity gives true only in the editor or in a development
        /// build.
        /// </summary>
        public static bool isDebugBuild => true;

        internal static void Write(LogType type, string message, string stackTrace)
        {
            if (type != LogType.Log && type != LogType.Warning)
            {
                StandIn.RecordError(type, message);
            }
            if (StandIn.EchoLog)
            {
                Console.Out.WriteLine((type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ") + message);
                Console.Out.Flush();
            }
            Application.RaiseLog(message, stackTrace ?? string.Empty, type);
        }

        private static string Text(object message)
        {
            Object o = message as Object;
            return message == null ? "Null" : !ReferenceEquals(o, null) && o._destroyed ? "null" : message.ToString();
        }

        private static string Trace() => new StackTrace(2, false).ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message), null);
        /// <summary>
        /// The context object is ignored here, while Unity uses it to point at that object from the
        /// log entry in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), null);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, Text(message), Trace());
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message), Trace());
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), Trace());
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            if (exception != null)
            {
                Write(LogType.Exception, exception.ToString(), exception.StackTrace);
            }
        }

        public static void Assert(bool condition, object message = null)
        {
            if (!condition)
            {
                Write(LogType.Assert, message == null ? "Assertion failed" : Text(message), Trace());
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }
    }

    // Advanced by StandIn.Step: time and deltaTime are scaled by timeScale, the unscaled and real-time values are not.
    public static class Time
    {
        internal static float _levelLoadTime;
        private static float _fixedDeltaTime = 0.02f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get => _fixedDeltaTime; set => _fixedDeltaTime = Math.Max(0.0001f, value); }
        public static float fixedUnscaledDeltaTime => _fixedDeltaTime;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Follows the frame driver's unscaled time here, whereas Unity reports real wall-clock
        /// seconds that keep running between frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - _levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = _levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
