using System.Collections;
using LoadLevelManager;
using UnityEngine;
using Zenject;

/// <summary>
/// Loading cover over the whole screen: shown while waiting (for a video) and while a scene
/// loads. It lives in the project context, so it outlasts scene changes.
/// </summary>
public class Loading : MonoBehaviour
{
    [SerializeField] private GameObject _cover;

    [Inject] private LevelManager _levelManager;

    public void Run()
    {
        _cover.SetActive(true);
    }

    public void Stop()
    {
        _cover.SetActive(false);
    }

    /// <summary>
    /// Covers the screen, loads the scene and uncovers it once the scene is in.
    /// </summary>
    public void LoadScene(string scene)
    {
        Run();
        StartCoroutine(Load(scene));
    }

    private IEnumerator Load(string scene)
    {
        var operation = _levelManager.LoadAsyncScene(scene);
        while (operation != null && !operation.isDone)
            yield return null;
        Stop();
    }
}
