// Part of the stand-in for the Unity engine: Random, the engine's random numbers, seeded by EngineHost.Reset.
namespace UnityEngine
{
    /// <summary>
    /// Random numbers from one seeded generator.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        /// <summary>
        /// An int from min (included) to max (excluded); min when max is not above it.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : min + generator.Next(max - min);
        }

        /// <summary>
        /// A float from min to max.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// A float from 0 to 1.
        /// </summary>
        public static float value { get { return (float)generator.NextDouble(); } }

        internal static void Seed(int seed)
        {
            generator = new System.Random(seed);
        }
    }
}
