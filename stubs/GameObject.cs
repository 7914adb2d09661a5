// Stand-in for the Unity engine: a scene object holding a Transform and other components.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;

        public int layer;

        public Transform transform { get; }

        public GameObject(string p_Name)
        {
            name      = p_Name;
            transform = new Transform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            EngineHost.Register(this);
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool p_Active)
        {
            EngineHost.SetActive(this, p_Active);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)EngineHost.AddComponent(this, typeof(T), true);
        }

        /// <summary>
        /// A type that is neither a component nor an interface just gives its default here, unlike
        /// Unity, which throws an ArgumentException.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (var t_Component in m_Components)
            {
                if (t_Component is T t_Match)
                {
                    return t_Match;
                }
            }

            return default;
        }
    }
}
