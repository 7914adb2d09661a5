/*
 * Pushes nearby SoftPhysicsObjects each physics step with this object's movement since the
 * previous step. The push is scaled by how deep inside the collision radius each object lies, and
 * only colliders on the chosen layers are tested.
 */
using UnityEngine;

public class SoftPhysicsCollider : MonoBehaviour
{
    private Vector3 m_PreviousPosition;

    [SerializeField]
    private float m_CollisionRadius;

    [SerializeField]
    private LayerMask m_Layermask;

    private void FixedUpdate()
    {
        Vector3 t_PositionDifference = transform.position - m_PreviousPosition;
        m_PreviousPosition = transform.position;
        Collider[] t_Colliders = Physics.OverlapSphere(transform.position, m_CollisionRadius, m_Layermask);
        foreach (Collider t_Collider in t_Colliders)
        {
            if (t_Collider.TryGetComponent(out SoftPhysicsObject t_SoftPhysicsObject))
            {
                // ClosestPoint returns the position itself when it lies inside the collider,
                // giving distance 0 and full strength; e.g. radius 2 and distance 0.5 give 0.75.
                float t_ClosestDistance = Vector3.Distance(t_Collider.ClosestPoint(transform.position), transform.position);
                // 1 at the centre, falling to 0 at the edge of the radius.
                t_SoftPhysicsObject.Collide(t_PositionDifference, (m_CollisionRadius - t_ClosestDistance) / m_CollisionRadius);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, m_CollisionRadius);
    }
}
