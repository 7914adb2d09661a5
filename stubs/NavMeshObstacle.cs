// Stand-in for the Unity engine (UnityEngine.AI): marks an object agents path around; the straight
// paths here ignore it.
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
    }
}
