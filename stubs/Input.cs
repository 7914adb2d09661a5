// Stand-in for the Unity engine: the keys the host says are held.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode p_Key)
        {
            return EngineHost.s_HeldKeys.Contains(p_Key);
        }
    }
}
