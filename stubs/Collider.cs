// Stand-in for the Unity engine: a shape Physics.OverlapSphere can find.
namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public abstract Vector3 ClosestPoint(Vector3 p_Position);
    }
}
