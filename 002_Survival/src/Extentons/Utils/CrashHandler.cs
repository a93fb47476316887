using UnityEngine;

namespace Extentons.Utils
{
    /// <summary>
    /// Keeps the last unhandled exception in PlayerPrefs ("CrashHandler.Last") so it survives the crash.
    /// </summary>
    public class CrashHandler
    {
        private const string Key = "CrashHandler.Last";
        private readonly MonoBehaviour _owner;

        public CrashHandler(MonoBehaviour owner)
        {
            _owner = owner;
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception)
                return;

            PlayerPrefs.SetString(Key, (_owner != null ? _owner.name : "") + ": " + condition + "\n" + stackTrace);
            PlayerPrefs.Save();
        }
    }
}
