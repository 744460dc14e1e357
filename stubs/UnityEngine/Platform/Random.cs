// Stand-in for the Unity engine: Random - a seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static int seed { get => s_Seed; set { s_Seed = value; s_Rng = new System.Random(value); } }
        public static void InitState(int seed) => Random.seed = seed;
        /// A float in [min, max] (both ends included, as Unity's).
        public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
        /// An int in [min, max) - max excluded; min when the range is empty.
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
        public static float value => (float)s_Rng.NextDouble();
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
    }
}
