// Stand-in for the Unity engine: a running coroutine, a stack of nested routines and what it waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour      m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float  m_ResumeTime;
        internal bool   m_Done;

        internal Coroutine(MonoBehaviour p_Owner, IEnumerator p_Routine)
        {
            m_Owner = p_Owner;
            m_Stack.Push(p_Routine);
        }
    }
}
