/*
 * Lazily finds or creates one component instance of T and caches it in a static field, with a
 * separate field for each T. A created instance lives on a new GameObject kept across scene loads.
 * After OnApplicationQuit, Instance returns null for that T.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T:MonoBehaviour
{
    /// <summary>
    /// Lookup and creation run under this lock. Unity's Find and AddComponent calls are meant for
    /// the main thread.
    /// </summary>
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    private static T _instance;
    public static T Instance
    {
        get
        {
            // The flag is set when the application quits. After that, Instance returns null for
            // this T.
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));


                    // When more than one T exists in the scene, the first one found is cached and
                    // returned, and no new object is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        // A T is created only when none exists in the scene. It is named after its
                        // type and is not destroyed on scene load.
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }

    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
