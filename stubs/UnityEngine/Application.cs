// Stand-in for the Unity engine's Application and SystemInfo (a desktop player; data under a folder that STANDIN_DATA_PATH or a test can point elsewhere), written for this project.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        private static string _persistentDataPath;
        private static SystemLanguage? _systemLanguage;
        internal static readonly List<string> _openedUrls = new List<string>();
        [ThreadStatic]
        private static bool _inLogCallback;

        public static event LogCallback logMessageReceived;

        // STANDIN_DATA_PATH if set, else a folder under the user's local application data; settable for tests.
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("STANDIN_DATA_PATH");
                    persistentDataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), companyName, productName);
                }
                return _persistentDataPath;
            }
            // Settable here, unlike Unity, where persistentDataPath is read-only; setting it
            // creates the folder and calls PlayerPrefs.Unload.
            set
            {
                _persistentDataPath = value;
                if (value != null)
                {
                    Directory.CreateDirectory(value);
                }
                PlayerPrefs.Unload();
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), companyName, productName)).FullName;
        // Android with STANDIN_PLATFORM=Android (the device stand-in); settable, for tests that play on it.
        public static RuntimePlatform platform { get; set; } = StandInDevice.SettingOn ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        /// <summary>
        /// Stays false even when platform is set to Android, whereas Unity reports true on Android.
        /// </summary>
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static bool isFocused => !StandIn.Paused;

        // STANDIN_SYSTEM_LANGUAGE (a SystemLanguage name) if set, else English; settable for tests.
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (!_systemLanguage.HasValue)
                {
                    string env = Environment.GetEnvironmentVariable("STANDIN_SYSTEM_LANGUAGE");
                    _systemLanguage = Enum.TryParse(env, true, out SystemLanguage lang) ? lang : SystemLanguage.English;
                }
                return _systemLanguage.Value;
            }
            set => _systemLanguage = value;
        }

        // Settable, as a build's player settings would give them.
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.acme.survival";
        public static string bundleIdentifier => identifier;
        public static string productName { get; set; } = "Survival";
        public static string companyName { get; set; } = "Acme";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        // Stand-in only: the URLs given to OpenURL, in order (no browser is opened).
        public static IReadOnlyList<string> OpenedUrls => _openedUrls;

        public static void OpenURL(string url)
        {
            _openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        // Sends OnApplicationQuit and sets StandIn.QuitRequested; the frame loop's owner stops.
        public static void Quit(int exitCode = 0)
        {
            if (!StandIn.QuitRequested)
            {
                StandIn.QuitRequested = true;
                StandIn.SendQuit();
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceived;
            if (callback == null || _inLogCallback)
            {
                return;
            }
            _inLogCallback = true;
            try
            {
                foreach (LogCallback h in callback.GetInvocationList())
                {
                    try
                    {
                        h(condition, stackTrace, type);
                    }
                    catch (Exception e)
                    {
                        Console.Out.WriteLine("[Error] " + e);
                    }
                }
            }
            finally
            {
                _inLogCallback = false;
            }
        }
    }

    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        // Made once and kept in the data folder, as a device keeps its identifier.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                    if (!File.Exists(file))
                    {
                        File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                    }
                    _deviceUniqueIdentifier = File.ReadAllText(file).Trim();
                }
                return _deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// A fixed name here, whereas Unity reports the device's hardware model.
        /// </summary>
        public static string deviceModel => "StandIn Desktop";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
