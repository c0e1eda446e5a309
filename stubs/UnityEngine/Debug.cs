// Part of the stand-in for the Unity engine: Debug, the engine's console; every line goes to EngineHost.Log.
namespace UnityEngine
{
    /// <summary>
    /// Logging to the console: lines "Log: ...", "Warning: ..." and "Error: ..." in EngineHost.Log.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Write("Log: " + Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            EngineHost.Write("Warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            EngineHost.Write("Error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        /// <summary>
        /// Draws a line in the editor's scene view; there is none, so nothing is drawn.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
