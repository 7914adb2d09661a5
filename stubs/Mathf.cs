// Stand-in for the Unity engine: float maths, including real 2D Perlin noise.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        private static readonly int[] s_Permutation = MakePermutation();

        public static float Clamp(float p_Value, float p_Min, float p_Max)
        {
            return p_Value < p_Min ? p_Min : p_Value > p_Max ? p_Max : p_Value;
        }

        public static float Clamp01(float p_Value)
        {
            return Clamp(p_Value, 0, 1);
        }

        public static float Lerp(float p_A, float p_B, float p_T)
        {
            return p_A + (p_B - p_A) * Clamp01(p_T);
        }

        public static int CeilToInt(float p_Value)
        {
            return (int)Math.Ceiling(p_Value);
        }

        public static float Min(float p_A, float p_B)
        {
            return p_A < p_B ? p_A : p_B;
        }

        /// <summary>
        /// Smooth gradient noise, about 0 to 1, the same for the same point.
        /// </summary>
        public static float PerlinNoise(float p_X, float p_Y)
        {
            // The numbers differ from Unity's noise at the same point; only the smooth 0-to-1
            // shape is shared.
            int   t_Xi = (int)Math.Floor(p_X) & 255;
            int   t_Yi = (int)Math.Floor(p_Y) & 255;
            float t_Xf = p_X - (float)Math.Floor(p_X);
            float t_Yf = p_Y - (float)Math.Floor(p_Y);
            float t_U  = Fade(t_Xf);
            float t_V  = Fade(t_Yf);
            int   t_A  = s_Permutation[t_Xi] + t_Yi;
            int   t_B  = s_Permutation[t_Xi + 1] + t_Yi;
            float t_Bottom = Lerp(Gradient(s_Permutation[t_A], t_Xf, t_Yf), Gradient(s_Permutation[t_B], t_Xf - 1, t_Yf), t_U);
            float t_Top    = Lerp(Gradient(s_Permutation[t_A + 1], t_Xf, t_Yf - 1), Gradient(s_Permutation[t_B + 1], t_Xf - 1, t_Yf - 1), t_U);
            return Lerp(t_Bottom, t_Top, t_V) * 0.5f + 0.5f;
        }

        private static float Fade(float p_T)
        {
            return p_T * p_T * p_T * (p_T * (p_T * 6 - 15) + 10);
        }

        /// <summary>
        /// One of eight directions, 45 degrees apart and none along an axis, so the noise also varies
        /// along a line where one coordinate is whole.
        /// </summary>
        private static float Gradient(int p_Hash, float p_X, float p_Y)
        {
            double t_Angle = Math.PI / 8 + (p_Hash & 7) * Math.PI / 4;
            return (float)(Math.Cos(t_Angle) * p_X + Math.Sin(t_Angle) * p_Y);
        }

        private static int[] MakePermutation()
        {
            var t_Shuffle = new System.Random(1);
            var t_Values  = new int[256];
            for (var i = 0; i < 256; i++)
            {
                t_Values[i] = i;
            }

            t_Shuffle.Shuffle(t_Values);
            var t_Table = new int[512];
            for (var i = 0; i < 512; i++)
            {
                t_Table[i] = t_Values[i & 255];
            }

            return t_Table;
        }
    }
}
