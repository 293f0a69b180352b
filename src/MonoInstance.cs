/*
 * Lazily creates one component of type T through MonoInstanceManager and hands it out from
 * Instance. Instance returns null outside play mode or after quitting has begun.
 */
using UnityEngine;


public class MonoInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    protected static bool _ApplicationQuit = false;
    public static T Instance
    {
        get        
        {
            if (!Application.isPlaying)
            {
                return null;
            }
            if (instance == null)
            {
                if (_ApplicationQuit)
                {
                    return null;
                }
                instance = MonoInstanceManager.CreateInstance<T>();
            }
            
            return instance;
        }
    }

    /// <summary>
    /// Clearing the static lets the next Instance access create a fresh object.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }

    protected virtual void OnApplicationQuit()
    {
        _ApplicationQuit = true;
    }
}
