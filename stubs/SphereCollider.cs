// Stand-in for the Unity engine: a sphere collider around the object's centre.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float   radius = 0.5f;

        /// <summary>
        /// The point of the sphere nearest p_Position; the position itself when it lies inside.
        /// </summary>
        public override Vector3 ClosestPoint(Vector3 p_Position)
        {
            Vector3 t_Scale  = transform.lossyScale;
            float   t_Radius = radius * System.Math.Max(System.Math.Abs(t_Scale.x), System.Math.Max(System.Math.Abs(t_Scale.y), System.Math.Abs(t_Scale.z)));
            Vector3 t_Center = transform.TransformPoint(center);
            Vector3 t_Offset = p_Position - t_Center;
            return t_Offset.magnitude <= t_Radius ? p_Position : t_Center + t_Offset.normalized * t_Radius;
        }
    }
}
