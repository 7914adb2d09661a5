/*
 * Sways a bush's bones each physics step by rebuilding each bone's rotation as its rest pose,
 * cached in Start, times a rotation about z. The angle adds a Perlin-noise idle wobble, a side
 * bend eased toward the latest push, and extra noise while the bush is being pushed.
 */
using UnityEngine;

public class BushPhysics : SoftPhysicsObject
{
    [Header("Wind")]
    public  float angle             = 30;
    public  float defaultRustleSpeed = 1;
    private float m_RandomAnimationOffset;
    private float m_IdleRotationValue;


    [Header("Collision")]
    public float collisionAngle = 5;
    public float collisionBend = 30;
    public float collisionRustleSpeed = 1;

    [Header("Bones")]
    public Transform[] movedBones;
    private Quaternion[] m_StartRotations;

    void Start()
    {
        m_RandomAnimationOffset = Random.Range(-100f, 100f);
        m_StartRotations = new Quaternion[movedBones.Length];

        for (var i = 0; i < movedBones.Length; i++)
        {
            m_StartRotations[i] = movedBones[i].localRotation;
        }

    }

    float m_SideAngle;

    void FixedUpdate()
    {
        m_IdleRotationValue = Mathf.PerlinNoise(m_RandomAnimationOffset + Time.time * defaultRustleSpeed, 0f) - 0.5f;

        var t_ExtraCollisionRustleValue = 0f;
        if (m_PreviousCollision != Vector3.zero)
        {
            // Only the push's x counts: a push with x = 1 aims the bend at -collisionBend (-30
            // degrees by default), and with no push the bend eases back to 0.
            var t_BendAngle = -m_PreviousCollision.x * collisionBend;
            m_SideAngle                 = Mathf.Lerp(m_SideAngle, t_BendAngle, Time.deltaTime * 3);
            t_ExtraCollisionRustleValue = Mathf.PerlinNoise(m_RandomAnimationOffset + Time.time * collisionRustleSpeed, 0f) - 0.5f;

        }
        else
        {
            m_SideAngle = Mathf.Lerp(m_SideAngle, 0, Time.deltaTime);
        }
        for (var i = 0; i < movedBones.Length; i++)
        {
            movedBones[i].localRotation = m_StartRotations[i] * Quaternion.AngleAxis(m_SideAngle + m_IdleRotationValue * angle + t_ExtraCollisionRustleValue * collisionAngle, Vector3.forward);
        }

        // Cleared every step, so the bend holds only while Collide keeps being called.
        m_PreviousCollision = Vector3.zero;
    }
}
