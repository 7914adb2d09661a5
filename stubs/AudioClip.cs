// Stand-in for the Unity engine: a sound, known here only by its name (the sound itself is missing art).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
