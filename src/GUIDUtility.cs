/*
 * Turns a new Guid into a long taken from its first eight bytes, or into a hex string of the
 * product of every byte plus one, minus the current tick count.
 */
using UnityEngine;
using System;

// 本工具沒實用過，僅提供參考．
public class GUIDUtility
{
    // 生成一个Guid,long型的
    public static long CreateGUID_Long()
    {
        System.Guid guid = System.Guid.NewGuid();
        byte[] arr = guid.ToByteArray();
        return BitConverter.ToInt64(arr, 0);
    }

    // 生成一个Guid,string
    public static string CreateGUID_String()
    {
        long i = 1;
        foreach (byte b in Guid.NewGuid().ToByteArray())
        {
            i *= (b + 1);
        }
        return string.Format("{0:x}", i - DateTime.Now.Ticks);
    }
}
