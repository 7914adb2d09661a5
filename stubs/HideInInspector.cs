// Stand-in for the Unity engine: an inspector hint; nothing is shown here.
namespace UnityEngine
{
    public class HideInInspector : System.Attribute
    {
    }
}
