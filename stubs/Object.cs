// Stand-in for the Unity engine: the base of engine objects. A destroyed object compares equal to
// null and converts to false, as in the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;
        private string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static T Instantiate<T>(T p_Original) where T : Object
        {
            return (T)EngineHost.Clone(p_Original, null, null, null);
        }

        public static T Instantiate<T>(T p_Original, Vector3 p_Position, Quaternion p_Rotation, Transform p_Parent) where T : Object
        {
            return (T)EngineHost.Clone(p_Original, p_Position, p_Rotation, p_Parent);
        }

        /// <summary>
        /// The object goes at the end of the current step (at once outside the loop's step).
        /// </summary>
        public static void Destroy(Object p_Object)
        {
            EngineHost.Destroy(p_Object);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var t_All = FindObjectsOfType<T>();
            return t_All.Length > 0 ? t_All[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var t_Found = new List<T>();
            foreach (var t_Component in EngineHost.LiveComponents())
            {
                if (t_Component is T t_Match)
                {
                    t_Found.Add(t_Match);
                }
            }

            return t_Found.ToArray();
        }

        private static bool IsNull(Object p_Object)
        {
            return ReferenceEquals(p_Object, null) || p_Object.m_Destroyed;
        }

        public static bool operator ==(Object p_A, Object p_B)
        {
            bool t_ANull = IsNull(p_A);
            bool t_BNull = IsNull(p_B);
            if (t_ANull || t_BNull)
            {
                return t_ANull && t_BNull;
            }

            return ReferenceEquals(p_A, p_B);
        }

        public static bool operator !=(Object p_A, Object p_B)
        {
            return !(p_A == p_B);
        }

        public static implicit operator bool(Object p_Object)
        {
            return !IsNull(p_Object);
        }

        /// <summary>
        /// Equals compares references only, so a destroyed object does not Equals null here, unlike
        /// Unity, whose Equals treats it as null just as == does.
        /// </summary>
        public override bool Equals(object p_Other)
        {
            return ReferenceEquals(this, p_Other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gives the name alone, while Unity adds the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
