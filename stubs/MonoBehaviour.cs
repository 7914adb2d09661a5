// Stand-in for the Unity engine: the base of the game's scripts. The loop finds their messages
// (Awake, Start, FixedUpdate, ...) by reflection.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator p_Routine)
        {
            return EngineHost.StartCoroutine(this, p_Routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }
    }
}
