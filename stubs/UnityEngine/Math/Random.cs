// Stand-in for UnityEngine.Random (Unity engine): one shared seedable generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random(Environment.TickCount);

        // Stand-in for Random.InitState: makes the following draws repeat for a given seed.
        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included.
        public static float value
        {
            get { return s_Rng.NextInt64(0, (1L << 24) + 1) / (float)(1 << 24); }
        }

        // Inclusive of both ends.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // max is exclusive; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + s_Rng.NextInt64((long)max - min));
            }
            return (int)(min - s_Rng.NextInt64((long)min - max));
        }
    }
}
