// Stand-in for UnityEngine's runtime services: coroutines and yield instructions, Time, Input, Debug,
// Application, and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done, _atEndOfFrame;
        internal float _resumeTime;
        internal int _resumeFrame;
        internal Coroutine _waitFor;
    }

    public static class Time
    {
        internal static bool _inFixed;
        internal static float _deltaTime, _unscaledDeltaTime;
        public static float deltaTime => _inFixed ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<string> _down = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetButtonDown(string buttonName) => _down.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write("log", message);
    }

    public static class Application
    {
        public static string persistentDataPath => Engine.SaveFolder;
    }

    public enum ForceMode2D { Force, Impulse }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The header text and the range limits are not stored, whereas Unity's HeaderAttribute and
    /// RangeAttribute keep them in public fields.
    /// </summary>
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
