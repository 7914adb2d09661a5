// Stand-in for the Unity engine: scene-view drawing, recorded as lines for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        internal static readonly List<(Vector3 from, Vector3 to)> s_Lines = new List<(Vector3 from, Vector3 to)>();

        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Lines are kept without Gizmos.color, so colour has no effect here, unlike Unity, which
        /// draws each line in the current colour.
        /// </summary>
        public static void DrawLine(Vector3 p_From, Vector3 p_To)
        {
            s_Lines.Add((p_From, p_To));
        }

        /// <summary>
        /// Three circles, one about each axis, of 24 lines each.
        /// </summary>
        public static void DrawWireSphere(Vector3 p_Center, float p_Radius)
        {
            const int c_Segments = 24;
            for (var t_Axis = 0; t_Axis < 3; t_Axis++)
            {
                for (var i = 0; i < c_Segments; i++)
                {
                    DrawLine(p_Center + CirclePoint(t_Axis, i, c_Segments) * p_Radius, p_Center + CirclePoint(t_Axis, i + 1, c_Segments) * p_Radius);
                }
            }
        }

        private static Vector3 CirclePoint(int p_Axis, int p_Index, int p_Segments)
        {
            double t_Angle = 2 * Math.PI * p_Index / p_Segments;
            float  t_Cos   = (float)Math.Cos(t_Angle);
            float  t_Sin   = (float)Math.Sin(t_Angle);
            return p_Axis == 0 ? new Vector3(0, t_Cos, t_Sin) : p_Axis == 1 ? new Vector3(t_Cos, 0, t_Sin) : new Vector3(t_Cos, t_Sin, 0);
        }
    }
}
