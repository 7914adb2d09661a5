// Stand-in for the Unity engine: an inspector gap; nothing is shown here.
namespace UnityEngine
{
    public class SpaceAttribute : System.Attribute
    {
    }
}
