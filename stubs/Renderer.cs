// Stand-in for the Unity engine: a drawn component that can be switched off. Nothing is drawn here.
namespace UnityEngine
{
    public class Renderer : Behaviour
    {
    }
}
