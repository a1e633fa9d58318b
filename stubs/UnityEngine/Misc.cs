// Stand-in for small UnityEngine statics and attributes (Unity is not on this machine): Time
// (simulated by Engine), Input (set by the host for one frame), KeyCode, Application, SystemInfo,
// Screen, Debug (to standard error) and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => Engine.FrameSeconds;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown, mouseUp;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is ever reported; any other button gives false here, unlike Unity, which
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void EndFrame() { keysDown.Clear(); mouseDown = false; mouseUp = false; }
        internal static void Clear() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string version => "1.0";
        public static string identifier => "com.example.phom";
        public static NetworkReachability internetReachability =>
            Engine.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only prints the address on standard output, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        /// <summary>Prints "Application quit" and sets Engine.QuitRequested (the host then stops).</summary>
        public static void Quit()
        {
            Console.WriteLine("Application quit");
            Engine.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>Made once and kept in the PlayerPrefs folder, so it is stable between starts.</summary>
        public static string deviceUniqueIdentifier => PlayerPrefs.DeviceId();
    }

    public enum ScreenOrientation { LandscapeLeft = 3, AutoRotation = 5 }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; in Unity it is false in release, non-development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(message);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);
        static void Write(object message) => Console.Error.WriteLine(message == null ? "Null" : message.ToString());
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
