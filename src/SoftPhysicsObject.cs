/*
 * Records the latest push on a bendable object as a unit direction; the physics subclasses read it
 * each physics step and reset it to zero.
 */
using UnityEngine;

public class SoftPhysicsObject : MonoBehaviour
{
    protected float m_DistanceInfluence;
    protected Vector3 m_PreviousCollision = Vector3.zero;

    public void Collide(Vector3 p_Direction, float p_DistanceInfluence)
    {
        m_PreviousCollision = p_Direction.normalized;
        m_DistanceInfluence = p_DistanceInfluence;
    }
}
