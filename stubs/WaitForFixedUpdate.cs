// Stand-in for the Unity engine: a coroutine waits for the next step's physics phase.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
