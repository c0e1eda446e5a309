// Part of the stand-in for the Unity engine: Time, the game clock, which advances by one fixed step per frame.
namespace UnityEngine
{
    /// <summary>
    /// The game clock: every frame is EngineHost.FrameTime long, with one FixedUpdate.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Seconds of game time at the start of this frame.
        /// </summary>
        public static float time { get { return (float)World.Now; } }

        public static float deltaTime { get { return EngineHost.FrameTime; } }

        public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
    }
}
