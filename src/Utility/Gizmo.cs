using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Editor drawing helpers in the ground (x-z) plane, built from Gizmos.DrawLine.
    /// </summary>
    public static class Gizmo
    {
        private const int   c_CircleSegments = 32;
        private const float c_ArrowHeadAngle = 150.0f;

        public static void DrawCircle(Vector3 p_Center, float p_Radius, Color p_Color)
        {
            Gizmos.color = p_Color;
            Vector3 t_Previous = p_Center + Vector3.right * p_Radius;
            for (var i = 1; i <= c_CircleSegments; i++)
            {
                Vector3 t_Next = p_Center + Quaternion.Euler(0, 360.0f * i / c_CircleSegments, 0) * Vector3.right * p_Radius;
                Gizmos.DrawLine(t_Previous, t_Next);
                t_Previous = t_Next;
            }
        }

        /// <summary>
        /// An arrow of length p_Size from p_Position along the rotation's forward.
        /// </summary>
        public static void Draw2DArrow(Vector3 p_Position, Quaternion p_Rotation, float p_Size, Color p_Color)
        {
            Gizmos.color = p_Color;
            Vector3 t_Tip = p_Position + p_Rotation * Vector3.forward * p_Size;
            Gizmos.DrawLine(p_Position, t_Tip);
            DrawArrowHead(t_Tip, p_Rotation * Vector3.forward, p_Size * 0.25f);
        }

        /// <summary>
        /// A line between two points, each end marked by a small circle of p_Size / 4.
        /// </summary>
        public static void DrawLineConnection(Vector3 p_From, Vector3 p_To, float p_Size, Color p_Color)
        {
            DrawCircle(p_From, p_Size * 0.25f, p_Color);
            DrawCircle(p_To, p_Size * 0.25f, p_Color);
            Gizmos.color = p_Color;
            Gizmos.DrawLine(p_From, p_To);
        }

        /// <summary>
        /// A connection with one arrow head at p_ArrowPosition (0 at p_From, 1 at p_To) pointing to p_To.
        /// </summary>
        public static void DrawDirectionalLineConnection(Vector3 p_From, Vector3 p_To, float p_ArrowPosition, float p_Size, Color p_Color)
        {
            DrawLineConnection(p_From, p_To, p_Size, p_Color);
            DrawArrowHead(Vector3.Lerp(p_From, p_To, p_ArrowPosition), p_To - p_From, p_Size * 0.5f);
        }

        /// <summary>
        /// A connection with p_ArrowCount arrow heads of p_ArrowSize spread evenly along it.
        /// </summary>
        public static void DrawDirectionalLineMultiArrowConnection(Vector3 p_From, Vector3 p_To, float p_Size, float p_ArrowSize, int p_ArrowCount, Color p_Color)
        {
            DrawLineConnection(p_From, p_To, p_Size, p_Color);
            for (var i = 1; i <= p_ArrowCount; i++)
            {
                DrawArrowHead(Vector3.Lerp(p_From, p_To, i / (p_ArrowCount + 1.0f)), p_To - p_From, p_ArrowSize * 0.5f);
            }
        }

        private static void DrawArrowHead(Vector3 p_Tip, Vector3 p_Direction, float p_Length)
        {
            Vector3 t_Back = p_Direction.normalized * p_Length;
            Gizmos.DrawLine(p_Tip, p_Tip + Quaternion.Euler(0, c_ArrowHeadAngle, 0) * t_Back);
            Gizmos.DrawLine(p_Tip, p_Tip + Quaternion.Euler(0, -c_ArrowHeadAngle, 0) * t_Back);
        }
    }
}
