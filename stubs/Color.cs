// Stand-in for the Unity engine: an RGBA colour with channels from 0 to 1.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_R, float p_G, float p_B, float p_A = 1)
        {
            r = p_R;
            g = p_G;
            b = p_B;
            a = p_A;
        }

        public static Color white  => new Color(1, 1, 1);
        public static Color black  => new Color(0, 0, 0);
        public static Color red    => new Color(1, 0, 0);
        public static Color green  => new Color(0, 1, 0);
        public static Color blue   => new Color(0, 0, 1);
        /// <summary>
        /// This stub gives pure (1, 1, 0); Unity's yellow is (1, 0.92, 0.016).
        /// </summary>
        public static Color yellow => new Color(1, 1, 0);
        public static Color cyan   => new Color(0, 1, 1);

        public static Color Lerp(Color p_A, Color p_B, float p_T)
        {
            p_T = Mathf.Clamp01(p_T);
            return new Color(p_A.r + (p_B.r - p_A.r) * p_T, p_A.g + (p_B.g - p_A.g) * p_T, p_A.b + (p_B.b - p_A.b) * p_T, p_A.a + (p_B.a - p_A.a) * p_T);
        }

        /// <summary>
        /// This compares channels exactly, unlike Unity, whose == tolerates a tiny difference.
        /// </summary>
        public static bool operator ==(Color p_A, Color p_B) => p_A.r == p_B.r && p_A.g == p_B.g && p_A.b == p_B.b && p_A.a == p_B.a;
        public static bool operator !=(Color p_A, Color p_B) => !(p_A == p_B);

        public override bool Equals(object p_Other)
        {
            return p_Other is Color t_Other && this == t_Other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }
    }
}
