// Stand-in for the Unity engine (UnityEngine.AI): baked navmesh data; the straight paths here need none.
namespace UnityEngine.AI
{
    public class NavMeshData : Object
    {
    }
}
