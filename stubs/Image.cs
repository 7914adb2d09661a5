// Stand-in for the Unity engine (UnityEngine.UI): a UI image's tint; the image is missing art.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}
