using LoadLevelManager.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LoadLevelManager
{
    /// <summary>
    /// Changes scene: UnloadLevel lets the current scene's managers let go first.
    /// </summary>
    public class LevelManager
    {
        private readonly UnloadLevel _unloadLevel;

        public LevelManager(UnloadLevel unloadLevel)
        {
            _unloadLevel = unloadLevel;
        }

        public AsyncOperation LoadAsyncScene(string scene)
        {
            _unloadLevel.Fire();
            return SceneManager.LoadSceneAsync(scene);
        }
    }
}
