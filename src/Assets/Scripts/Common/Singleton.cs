/*
 * Gives each MonoBehaviour subclass one shared instance: Instance returns the cached one,
 * otherwise finds one in the loaded scenes, otherwise creates a new GameObject carrying it.
 * Subclasses that call KeepAcrossScenes in Awake make the first instance persist and destroy later
 * duplicates, whole GameObject included.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindFirstObjectByType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    /// Keeps the first instance across scenes; a later copy (from a reloaded scene) removes itself.
    protected bool KeepAcrossScenes()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return false;
        }
        instance = this as T;
        DontDestroyOnLoad(gameObject);
        return true;
    }
}
