/*
 * Creates instances by reflection through Activator.CreateInstance. It can optionally check that
 * the type derives from, or implements, a required base. On each failure it checks, it logs an
 * error and returns null.
 */
using UnityEngine;
using System;

/// <summary>反射工具</summary>
public class ReflectionUtility
{

    /// <summary>建立物件</summary>
    /// <param name="type">型別</param>
    /// <param name="baseType">繼承自</param>
    public static object CreateObject(Type type, Type baseType = null)
    {
        // IsAssignableFrom accepts the type itself, subclasses and interface implementers; a
        // mismatch stops before any instance is created.
        if (baseType != null && !baseType.IsAssignableFrom(type)) {
            Debug.LogError("反射失敗！類別沒繼承" + baseType.Name + "類別：" + type.Name);
            return null;
        }
        object o = Activator.CreateInstance(type);
        if (o == null) {
            Debug.LogError("反射失敗：" + type.Name);
            return null;
        }
        return o;
    }

    ///--------------------------------------------------------
    /// <summary>
    /// 建立物件
    /// </summary>
    /// <typeparam name="T">要回傳的型態</typeparam>
    public static T CreateObject<T>() where T : class
    {
        Type type = typeof(T);

        // The as cast yields null instead of throwing when the created object is not a T.
        T t = Activator.CreateInstance(type) as T;
        if (t == null) {
            Debug.LogError("反射失敗：" + type.Name);
            return null;
        }
        return t;
    }

    ///--------------------------------------------------------
    /// <summary>
    /// 建立物件
    /// </summary>
    /// <typeparam name="T">要回傳的型態</typeparam>
    /// <param name="typeName">程式碼中指定的型態名稱</param>
    /// <param name="baseType">要求的繼承型態</param>
    public static T CreateObjectByTypeName<T>(string typeName, Type baseType = null) where T : class
    {
        // Given a plain name, Type.GetType searches only the calling assembly and mscorlib. The
        // name therefore needs its namespace, plus the assembly for types defined elsewhere.
        Type type = Type.GetType(typeName);
        if (type == null) {
            Debug.LogError ("反射失敗！沒有指定的類別：" + typeName);
            return null;
        }
        if (baseType != null && !baseType.IsAssignableFrom(type)) {
            Debug.LogError("反射失敗！類別沒繼承" + baseType.Name + "類別：" + typeName);
            return null;
        }

        // The baseType check and the as cast to T are separate, so both must pass for a non-null
        // result.
        T t = Activator.CreateInstance(type) as T;
        if(t == null) { 
            Debug.LogError ("反射失敗：" + typeName); 
            return null;
        }
        return t;
    }



}
