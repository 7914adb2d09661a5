// Stand-in for the Unity engine: a coroutine waits this much game time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float p_Seconds)
        {
            m_Seconds = p_Seconds;
        }
    }
}
