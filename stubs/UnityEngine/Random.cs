// Stand-in for UnityEngine.Random: static, seedable (Engine.Reset reseeds it with a fixed seed).
namespace UnityEngine
{
    public sealed class Random
    {
        internal const int DefaultSeed = 12345;
        /// <summary>
        /// Starts from a fixed seed, so each run repeats one sequence; Unity seeds itself
        /// differently every launch.
        /// </summary>
        static System.Random s_Rng = new System.Random(DefaultSeed);
        Random() { }

        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        public static float value => (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000);
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
        public static Vector2 insideUnitCircle
        {
            get { double a = s_Rng.NextDouble() * 2.0 * System.Math.PI, r = System.Math.Sqrt(s_Rng.NextDouble());
                  return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a))); }
        }
        public static Vector3 insideUnitSphere
        {
            get { while (true) { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }
    }
}
