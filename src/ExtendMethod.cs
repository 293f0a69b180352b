using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 擴充方法
/// </summary>
public static class ExtendMethod
{
    /// <summary>
    /// Runs f after sec seconds (game time) through a coroutine of mb, so it stops with mb.
    /// </summary>
    public static void Invoke(this MonoBehaviour mb, Action f, float sec)
    {
        mb.StartCoroutine(invokeLater(f, sec));
    }

    private static IEnumerator invokeLater(Action f, float sec)
    {
        yield return new WaitForSeconds(sec);
        f();
    }

    /// <summary>
    /// Calls f for each direct child of t, in order.
    /// </summary>
    public static void ForEach(this Transform t, Action<Transform> f)
    {
        for (int i = 0; i < t.childCount; i++)
            f(t.GetChild(i));
    }
}
