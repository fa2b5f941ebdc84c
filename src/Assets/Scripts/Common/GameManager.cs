/*
 * Kept across scenes, this wraps SceneManager: LoadScene replaces the open scenes with the named
 * one, and IsSceneLoaded checks a scene by name.
 */
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    private void Awake()
    {
        KeepAcrossScenes();
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public bool IsSceneLoaded(string sceneName)
    {
        return SceneManager.GetSceneByName(sceneName).isLoaded;
    }
}
