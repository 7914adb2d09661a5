// Stand-in for the Unity engine: log lines, printed to the host's output as they happen.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object p_Message)
        {
            EngineHost.output.WriteLine("[log] " + p_Message);
        }
    }
}
