// Part of the stand-in for the Unity engine: Application (the app on an Android device) and Screen (a 1080 x 1920
// portrait screen).
namespace UnityEngine
{
    /// <summary>
    /// Platforms the engine runs on.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    /// <summary>
    /// The running app: an Android build of version 1.01.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The folder for data that outlives the app; set by EngineHost.Reset.
        /// </summary>
        public static string persistentDataPath { get; internal set; }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string version { get { return "1.01"; } }

        /// <summary>
        /// False: there is no splash screen.
        /// </summary>
        public static bool isShowingSplashScreen { get { return false; } }

        /// <summary>
        /// Opens the address in the device's browser; here it is logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    /// <summary>
    /// The device's screen, in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1080; } }

        public static int height { get { return 1920; } }
    }
}
