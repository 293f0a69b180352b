/*
 * Mirrors the UnityEngine.Debug drawing, logging and break calls under the same names and forwards
 * each one unchanged. Every method carries [Conditional] attributes, so the compiler drops each
 * call, including evaluation of its arguments, unless the calling code defines at least one listed
 * symbol. Drawing and Log need UNITY_EDITOR, DEVELOPMENT_BUILD or DEBUG_LEVEL_LOG; LogWarning also
 * accepts DEBUG_LEVEL_WARN; LogError, Break and DebugBreak also accept DEBUG_LEVEL_ERROR.
 * isDebugBuild returns false in every build, whatever symbols are set.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using DebugT = System.Diagnostics.Debug;
using DebugU = UnityEngine.Debug;

namespace UnityMock {
    /// <summary>
    /// Code that imports both UnityMock and UnityEngine sees two classes named Debug and must
    /// qualify which one it means.
    /// </summary>
    public static class Debug {
        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) {
            // Inside this class, the bare name Debug resolves to this class itself, so each body
            // writes UnityEngine.Debug in full; an unqualified call would recurse into the same
            // method.
            UnityEngine.Debug.DrawLine(start, end, color, duration);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end, Color color) {
            UnityEngine.Debug.DrawLine (start, end, color);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end) {
            UnityEngine.Debug.DrawLine (start, end);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
            UnityEngine.Debug.DrawRay (start, dir, color);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawRay(Vector3 start, Vector3 dir) {
            UnityEngine.Debug.DrawRay (start, dir);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {
            UnityEngine.Debug.DrawRay (start, dir, color, duration);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG"), Conditional("DEBUG_LEVEL_WARN"), Conditional("DEBUG_LEVEL_ERROR")]
        public static void Break() {
            // Break and DebugBreak also compile under DEBUG_LEVEL_WARN or DEBUG_LEVEL_ERROR, so
            // pausing stays available in builds that keep only warnings or errors.
            UnityEngine.Debug.Break ();
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG"), Conditional("DEBUG_LEVEL_WARN"), Conditional("DEBUG_LEVEL_ERROR")]
        public static void DebugBreak() {
            UnityEngine.Debug.DebugBreak ();
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void Log(object message) {
            // When the call is stripped, any expression that builds the message is never
            // evaluated, so side effects placed in the argument vanish in builds without these
            // symbols.
            UnityEngine.Debug.Log (message);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG")]
        public static void Log(object message, UnityEngine.Object context) {
            UnityEngine.Debug.Log (message, context);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG"), Conditional("DEBUG_LEVEL_WARN"), Conditional("DEBUG_LEVEL_ERROR")]
        public static void LogError(object message) {
            // A build defining only DEBUG_LEVEL_ERROR still reports LogError but drops every Log
            // and LogWarning call.
            UnityEngine.Debug.LogError (message);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG"), Conditional("DEBUG_LEVEL_WARN"), Conditional("DEBUG_LEVEL_ERROR")]
        public static void LogError(object message, UnityEngine.Object context) {
            UnityEngine.Debug.LogError (message, context);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG"), Conditional("DEBUG_LEVEL_WARN")]
        public static void LogWarning(object message) {
            UnityEngine.Debug.LogWarning (message);
        }

        // OK
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional("DEBUG_LEVEL_LOG"), Conditional("DEBUG_LEVEL_WARN")]
        public static void LogWarning(object message, UnityEngine.Object context) {
            UnityEngine.Debug.LogWarning (message, context);
        }

        // ref https://docs.unity3d.com/ScriptReference/Debug-isDebugBuild.html
        public static bool isDebugBuild { get { return false; } }
    }
}
