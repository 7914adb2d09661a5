// Stand-in for the Unity engine: position, rotation and scale in a parent-child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3    localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3    localScale    { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int p_Index)
        {
            return m_Children[p_Index];
        }

        /// <summary>
        /// With p_WorldPositionStays, only world position and rotation are kept here; localScale is
        /// left as it was, while Unity also adjusts scale to keep the world scale.
        /// </summary>
        public void SetParent(Transform p_Parent, bool p_WorldPositionStays)
        {
            Vector3    t_Position = position;
            Quaternion t_Rotation = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p_Parent;
            m_Parent?.m_Children.Add(this);
            if (p_WorldPositionStays)
            {
                position = t_Position;
                rotation = t_Rotation;
            }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 p_Point)
        {
            Vector3 t_Point = localPosition + localRotation * Vector3.Scale(localScale, p_Point);
            return m_Parent == null ? t_Point : m_Parent.TransformPoint(t_Point);
        }

        public Vector3 InverseTransformPoint(Vector3 p_Point)
        {
            Vector3 t_Point = m_Parent == null ? p_Point : m_Parent.InverseTransformPoint(p_Point);
            t_Point = Quaternion.Inverse(localRotation) * (t_Point - localPosition);
            return new Vector3(Divide(t_Point.x, localScale.x), Divide(t_Point.y, localScale.y), Divide(t_Point.z, localScale.z));
        }

        private static float Divide(float p_Value, float p_Scale)
        {
            return p_Scale == 0 ? 0 : p_Value / p_Scale;
        }
    }
}
