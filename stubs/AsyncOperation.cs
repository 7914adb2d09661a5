// Stand-in for the Unity engine: background work a coroutine can wait on; here it is done at once.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }
}
