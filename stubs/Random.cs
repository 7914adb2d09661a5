// Stand-in for the Unity engine: the shared random source, seeded with InitState.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Source = new System.Random();

        public static void InitState(int p_Seed)
        {
            s_Source = new System.Random(p_Seed);
        }

        /// <summary>
        /// 0 to 1, both included.
        /// </summary>
        public static float value
        {
            get { return (float)(s_Source.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }
        }

        /// <summary>
        /// The maximum is excluded; an empty range gives the minimum.
        /// </summary>
        public static int Range(int p_Min, int p_Max)
        {
            return p_Max > p_Min ? s_Source.Next(p_Min, p_Max) : p_Min;
        }

        public static float Range(float p_Min, float p_Max)
        {
            return p_Min + (p_Max - p_Min) * value;
        }

        /// <summary>
        /// A point spread evenly over the sphere of radius one.
        /// </summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                double t_Z     = s_Source.NextDouble() * 2 - 1;
                double t_Angle = s_Source.NextDouble() * 2 * Math.PI;
                double t_R     = Math.Sqrt(1 - t_Z * t_Z);
                return new Vector3((float)(t_R * Math.Cos(t_Angle)), (float)(t_R * Math.Sin(t_Angle)), (float)t_Z);
            }
        }
    }
}
