// Stand-in for the Unity engine: marks a field the engine saves and copies. No usage limit, so it
// stands on properties too.
namespace UnityEngine
{
    public class SerializeField : System.Attribute
    {
    }
}
