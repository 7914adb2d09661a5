// Stand-in for the Unity engine: the points of a drawn line, kept so the host can read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();

        public void SetPosition(int p_Index, Vector3 p_Position)
        {
            while (m_Positions.Count <= p_Index)
            {
                m_Positions.Add(Vector3.zero);
            }

            m_Positions[p_Index] = p_Position;
        }

        public Vector3 GetPosition(int p_Index)
        {
            return m_Positions[p_Index];
        }
    }
}
