// Stand-in for the Unity engine: Quit sets a flag the host reads.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit()
        {
            EngineHost.quitRequested = true;
        }
    }
}
