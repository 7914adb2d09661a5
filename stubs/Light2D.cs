// Stand-in for the Unity engine (UnityEngine.Rendering.Universal): a 2D light's colour; nothing is lit.
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color = Color.white;
    }
}
