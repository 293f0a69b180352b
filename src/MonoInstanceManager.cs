/*
 * Parents each created singleton object under one persistent manager object. Awake must have run
 * first, since CreateInstance reads its transform.
 */
using UnityEngine;

public class MonoInstanceManager : MonoBehaviour
{
    private static MonoInstanceManager _instance;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(_instance);
    }

    public static T CreateInstance<T>() where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.parent = _instance.transform;
        T want = go.AddComponent<T>();
        return want;
    }
}
