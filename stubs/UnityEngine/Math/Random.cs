// Stand-in for Unity's Random: own code, members the game calls.
namespace UnityEngine
{
    // One seeded generator for the whole game; a fixed start seed keeps runs repeatable.
    public static class Random
    {
        static int sSeed = 12345;
        static System.Random sRng = new System.Random(sSeed);

        public static int seed
        {
            get { return sSeed; }
            set { sSeed = value; sRng = new System.Random(value); }
        }

        // A point inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        // 0..1, both ends included.
        public static float value { get { return sRng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // min included, max included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min included, max excluded; min when they are equal.
        public static int Range(int min, int max)
        {
            if (max > min) return sRng.Next(min, max);
            if (max < min) return min - sRng.Next(0, min - max);
            return min;
        }
    }
}
