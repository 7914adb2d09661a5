// Stand-in for the Unity engine: a speaker; it prints the name of each clip it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip p_Clip)
        {
            EngineHost.output.WriteLine("[sound] " + name + ": " + (p_Clip == null ? "(no clip)" : p_Clip.name));
        }
    }
}
