// Stand-in for the Unity engine: a part attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T p_Component)
        {
            p_Component = GetComponent<T>();
            return p_Component != null;
        }

        public T GetComponentInChildren<T>()
        {
            var t_All = GetComponentsInChildren<T>();
            return t_All.Length > 0 ? t_All[0] : default;
        }

        /// <summary>
        /// This object and its descendants, depth first, leaving out inactive descendants.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var t_Found = new System.Collections.Generic.List<T>();
            EngineHost.CollectInChildren(m_GameObject, t_Found, true);
            return t_Found.ToArray();
        }
    }
}
