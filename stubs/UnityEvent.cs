// Stand-in for the Unity engine (UnityEngine.Events): listeners called in the order they were added.
// Listeners are not saved, so a copy made by Instantiate starts with none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction p_Listener)
        {
            m_Listeners.Add(p_Listener);
        }

        public void Invoke()
        {
            foreach (var t_Listener in m_Listeners.ToArray())
            {
                t_Listener();
            }
        }
    }
}
