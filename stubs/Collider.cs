// Stand-in for the Unity engine: a shape Physics.OverlapSphere can find.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public abstract Vector3 ClosestPoint(Vector3 p_Position);
    }
}
