// Stand-in for the Unity engine: Random - a seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static int seed { get => s_Seed; set { s_Seed = value; s_Rng = new System.Random(value); } }
        /// A float in [min, max] (both ends included, as Unity's).
        public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
        /// An int in [min, max) - max excluded; min when the range is empty.
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
    }
}
