/*
 * Animates a tree's trunk bones and loose leaves each physics step. Trunk bones are rotated from
 * their cached rest rotations by an idle Perlin wobble, a bend eased toward the latest push, and
 * extra noise while pushed. Each leaf bone is offset from its cached rest position by two noise
 * samples. The push recorded through Collide is cleared at the end of every step.
 */
using UnityEngine;

public class TreePhysics : SoftPhysicsObject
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
    [Space]
    public float rustlePositionOffset;

    [Header("Bones")]
    public Transform[] movedBones;
    public Transform[] leafBones;
    private Quaternion[] m_StartRotations;
    private Vector3[] m_StartPositions;

    void Start()
    {
        m_RandomAnimationOffset = Random.Range(-100f, 100f);
        m_StartRotations = new Quaternion[movedBones.Length];

        for (var i = 0; i < movedBones.Length; i++)
        {
            m_StartRotations[i] = movedBones[i].localRotation;
        }

        m_StartPositions = new Vector3[leafBones.Length];

        for (var i = 0; i < leafBones.Length; i++)
        {
            m_StartPositions[i] = leafBones[i].localPosition;
        }
    }

    float m_SideAngle;

    void FixedUpdate()
    {
        m_IdleRotationValue = Mathf.PerlinNoise(m_RandomAnimationOffset + Time.time * defaultRustleSpeed, 0f) - 0.5f;

        var t_ExtraCollisionRustleValue = 0f;
        if (m_PreviousCollision != Vector3.zero)
        {
            var t_BendAngle = -m_PreviousCollision.x * collisionBend;
            // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s the bend closes 6%
            // of the gap per step toward a push and 2% per step back to straight.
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

        for (var i = 0; i < leafBones.Length; i++)
        {
            // Adding i gives each leaf its own point on the noise curve, and the +5 samples y
            // elsewhere so it does not copy x.
            var x = Mathf.PerlinNoise(m_RandomAnimationOffset+ i + Time.time * defaultRustleSpeed, 0f) - 0.5f;
            var y = Mathf.PerlinNoise(m_RandomAnimationOffset+ i + 5 + Time.time * defaultRustleSpeed, 0f) - 0.5f;
            // z stays zero, so leaves shift only in their local x-y plane, by up to about half
            // rustlePositionOffset each way.
            leafBones[i].localPosition = m_StartPositions[i] + new Vector3(x, y) * rustlePositionOffset;
        }

        m_PreviousCollision = Vector3.zero;
    }
}
