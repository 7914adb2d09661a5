// Stand-in for the Unity engine: keeps the last parameters and trigger set; no clip is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public string lastTrigger { get; private set; }

        public void SetFloat(string p_Name, float p_Value)
        {
            m_Floats[p_Name] = p_Value;
        }

        public float GetFloat(string p_Name)
        {
            return m_Floats.TryGetValue(p_Name, out var t_Value) ? t_Value : 0;
        }

        public void SetTrigger(string p_Name)
        {
            lastTrigger = p_Name;
        }
    }
}
