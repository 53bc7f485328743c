// Stand-ins for the device and platform pieces: UnityEngine.Android's runtime permissions (a
// permission store; a request is answered as the host set it, allowed by default), the Universal
// Render Pipeline's camera-data extension (a plain object), and the Joystick Pack's FixedJoystick
// (its value is set by the host, the touch device).
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public static class Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        internal static readonly HashSet<string> _granted = new HashSet<string>();
        /// <summary>How the user answers a request (host setting).</summary>
        public static bool AnswerAllow = true;
        public static int Requests { get; private set; }
        public static bool HasUserAuthorizedPermission(string permission) => _granted.Contains(permission);
        public static void RequestUserPermission(string permission)
        {
            Requests++;
            if (AnswerAllow) _granted.Add(permission); else _granted.Remove(permission);
            Engine.Write("device", "asked for " + permission + ": " + (AnswerAllow ? "allowed" : "denied"));
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData { }

    public static class CameraExtensions
    {
        static readonly Dictionary<Camera, UniversalAdditionalCameraData> _data = new Dictionary<Camera, UniversalAdditionalCameraData>();
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            if (!_data.TryGetValue(camera, out var d)) _data[camera] = d = new UniversalAdditionalCameraData();
            return d;
        }
    }
}

public class FixedJoystick : UnityEngine.MonoBehaviour
{
    public float Horizontal => UnityEngine.Engine.JoystickX;
}
