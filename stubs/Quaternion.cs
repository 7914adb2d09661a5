// Stand-in for the Unity engine: a rotation as a unit quaternion, with real rotation maths.
using System;

namespace UnityEngine
{
    /// <summary>
    /// No == is defined here, unlike Unity, whose == counts two rotations as equal when their dot
    /// product is close to 1.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        private const double c_DegToRad = Math.PI / 180.0;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float p_X, float p_Y, float p_Z, float p_W)
        {
            x = p_X;
            y = p_Y;
            z = p_Z;
            w = p_W;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Turns p_Angle degrees about p_Axis.
        /// </summary>
        public static Quaternion AngleAxis(float p_Angle, Vector3 p_Axis)
        {
            Vector3 t_Axis = p_Axis.normalized;
            double  t_Half = p_Angle * c_DegToRad * 0.5;
            float   t_Sin  = (float)Math.Sin(t_Half);
            return new Quaternion(t_Axis.x * t_Sin, t_Axis.y * t_Sin, t_Axis.z * t_Sin, (float)Math.Cos(t_Half));
        }

        /// <summary>
        /// Degrees about z, then x, then y.
        /// </summary>
        public static Quaternion Euler(float p_X, float p_Y, float p_Z)
        {
            return AngleAxis(p_Y, Vector3.up) * AngleAxis(p_X, Vector3.right) * AngleAxis(p_Z, Vector3.forward);
        }

        /// <summary>
        /// The rotation that turns the z axis to p_Forward, keeping the y axis as close to p_Up as it can.
        /// </summary>
        public static Quaternion LookRotation(Vector3 p_Forward, Vector3 p_Up)
        {
            Vector3 t_Z = p_Forward.normalized;
            // A zero forward gives identity here with no message, while Unity logs that the
            // viewing vector is zero.
            if (t_Z == Vector3.zero)
            {
                return identity;
            }

            Vector3 t_X = Vector3.Cross(p_Up, t_Z).normalized;
            if (t_X == Vector3.zero)
            {
                t_X = Vector3.Cross(Math.Abs(t_Z.y) < 0.9f ? Vector3.up : Vector3.right, t_Z).normalized;
            }

            Vector3 t_Y = Vector3.Cross(t_Z, t_X);
            float   t_Trace = t_X.x + t_Y.y + t_Z.z;
            if (t_Trace > 0)
            {
                float t_S = (float)Math.Sqrt(t_Trace + 1) * 2;
                return new Quaternion((t_Y.z - t_Z.y) / t_S, (t_Z.x - t_X.z) / t_S, (t_X.y - t_Y.x) / t_S, 0.25f * t_S);
            }

            if (t_X.x > t_Y.y && t_X.x > t_Z.z)
            {
                float t_S = (float)Math.Sqrt(1 + t_X.x - t_Y.y - t_Z.z) * 2;
                return new Quaternion(0.25f * t_S, (t_Y.x + t_X.y) / t_S, (t_Z.x + t_X.z) / t_S, (t_Y.z - t_Z.y) / t_S);
            }

            if (t_Y.y > t_Z.z)
            {
                float t_S = (float)Math.Sqrt(1 + t_Y.y - t_X.x - t_Z.z) * 2;
                return new Quaternion((t_Y.x + t_X.y) / t_S, 0.25f * t_S, (t_Z.y + t_Y.z) / t_S, (t_Z.x - t_X.z) / t_S);
            }

            float t_Sz = (float)Math.Sqrt(1 + t_Z.z - t_X.x - t_Y.y) * 2;
            return new Quaternion((t_Z.x + t_X.z) / t_Sz, (t_Z.y + t_Y.z) / t_Sz, 0.25f * t_Sz, (t_X.y - t_Y.x) / t_Sz);
        }

        public static Quaternion Inverse(Quaternion p_Rotation)
        {
            float t_Norm = p_Rotation.x * p_Rotation.x + p_Rotation.y * p_Rotation.y + p_Rotation.z * p_Rotation.z + p_Rotation.w * p_Rotation.w;
            return new Quaternion(-p_Rotation.x / t_Norm, -p_Rotation.y / t_Norm, -p_Rotation.z / t_Norm, p_Rotation.w / t_Norm);
        }

        /// <summary>
        /// p_B first, then p_A.
        /// </summary>
        public static Quaternion operator *(Quaternion p_A, Quaternion p_B)
        {
            return new Quaternion(
                p_A.w * p_B.x + p_A.x * p_B.w + p_A.y * p_B.z - p_A.z * p_B.y,
                p_A.w * p_B.y - p_A.x * p_B.z + p_A.y * p_B.w + p_A.z * p_B.x,
                p_A.w * p_B.z + p_A.x * p_B.y - p_A.y * p_B.x + p_A.z * p_B.w,
                p_A.w * p_B.w - p_A.x * p_B.x - p_A.y * p_B.y - p_A.z * p_B.z);
        }

        public static Vector3 operator *(Quaternion p_Rotation, Vector3 p_Point)
        {
            var     t_U = new Vector3(p_Rotation.x, p_Rotation.y, p_Rotation.z);
            Vector3 t_T = 2 * Vector3.Cross(t_U, p_Point);
            return p_Point + p_Rotation.w * t_T + Vector3.Cross(t_U, t_T);
        }
    }
}
