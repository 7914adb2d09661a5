// Stand-in for the Unity engine: a 3D vector with real vector maths.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_X, float p_Y, float p_Z = 0)
        {
            x = p_X;
            y = p_Y;
            z = p_Z;
        }

        public static Vector3 zero    => new Vector3(0, 0, 0);
        public static Vector3 one     => new Vector3(1, 1, 1);
        public static Vector3 up      => new Vector3(0, 1, 0);
        public static Vector3 right   => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude    => (float)Math.Sqrt(sqrMagnitude);

        /// <summary>
        /// Unit length, or zero for a vector too short to have a direction.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float t_Magnitude = magnitude;
                return t_Magnitude > 1e-5f ? this / t_Magnitude : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 Normalize(Vector3 p_Vector)
        {
            return p_Vector.normalized;
        }

        public static float Dot(Vector3 p_A, Vector3 p_B)
        {
            return p_A.x * p_B.x + p_A.y * p_B.y + p_A.z * p_B.z;
        }

        public static Vector3 Cross(Vector3 p_A, Vector3 p_B)
        {
            return new Vector3(p_A.y * p_B.z - p_A.z * p_B.y, p_A.z * p_B.x - p_A.x * p_B.z, p_A.x * p_B.y - p_A.y * p_B.x);
        }

        public static float Distance(Vector3 p_A, Vector3 p_B)
        {
            return (p_A - p_B).magnitude;
        }

        /// <summary>
        /// The angle in degrees between the two directions, 0 to 180.
        /// </summary>
        public static float Angle(Vector3 p_From, Vector3 p_To)
        {
            float t_Lengths = p_From.magnitude * p_To.magnitude;
            if (t_Lengths < 1e-10f)
            {
                return 0;
            }

            float t_Cos = Math.Clamp(Dot(p_From, p_To) / t_Lengths, -1f, 1f);
            return (float)(Math.Acos(t_Cos) * 180.0 / Math.PI);
        }

        public static Vector3 ClampMagnitude(Vector3 p_Vector, float p_MaxLength)
        {
            return p_Vector.sqrMagnitude > p_MaxLength * p_MaxLength ? p_Vector.normalized * p_MaxLength : p_Vector;
        }

        public static Vector3 Scale(Vector3 p_A, Vector3 p_B)
        {
            return new Vector3(p_A.x * p_B.x, p_A.y * p_B.y, p_A.z * p_B.z);
        }

        public static Vector3 Lerp(Vector3 p_A, Vector3 p_B, float p_T)
        {
            return p_A + (p_B - p_A) * Mathf.Clamp01(p_T);
        }

        public static Vector3 operator +(Vector3 p_A, Vector3 p_B) => new Vector3(p_A.x + p_B.x, p_A.y + p_B.y, p_A.z + p_B.z);
        public static Vector3 operator -(Vector3 p_A, Vector3 p_B) => new Vector3(p_A.x - p_B.x, p_A.y - p_B.y, p_A.z - p_B.z);
        public static Vector3 operator -(Vector3 p_A)              => new Vector3(-p_A.x, -p_A.y, -p_A.z);
        public static Vector3 operator *(Vector3 p_A, float p_D)   => new Vector3(p_A.x * p_D, p_A.y * p_D, p_A.z * p_D);
        public static Vector3 operator *(float p_D, Vector3 p_A)   => p_A * p_D;
        public static Vector3 operator /(Vector3 p_A, float p_D)   => new Vector3(p_A.x / p_D, p_A.y / p_D, p_A.z / p_D);
        /// <summary>
        /// Exact component equality here, while Unity's == counts two vectors as equal when their
        /// difference is shorter than 1e-5.
        /// </summary>
        public static bool operator ==(Vector3 p_A, Vector3 p_B)   => p_A.x == p_B.x && p_A.y == p_B.y && p_A.z == p_B.z;
        public static bool operator !=(Vector3 p_A, Vector3 p_B)   => !(p_A == p_B);

        public override bool Equals(object p_Other)
        {
            return p_Other is Vector3 t_Other && this == t_Other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")";
        }
    }
}
