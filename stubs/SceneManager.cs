// Stand-in for the Unity engine (UnityEngine.SceneManagement): loads a scene the host registered, at
// the end of the current step.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string p_Name)
        {
            EngineHost.RequestScene(p_Name);
        }
    }
}
