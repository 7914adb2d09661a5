using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Shared by the player and the enemies: health, movement speeds, damage and the nav agent.
/// </summary>
public class CharacterBase : MonoBehaviour
{
    public int   maxHealth = 3;
    [HideInInspector]
    public int   currentHealth;

    public float moveVelocity = 3.5f;
    public float runModifier  = 2.0f;

    public int  damage = 1;
    /// <summary>
    /// A lethal hit kills outright, whatever the health left.
    /// </summary>
    public bool lethalDamage;

    [HideInInspector]
    public Vector3 m_Velocity;

    public NavMeshAgent agent { get; private set; }

    protected virtual void Awake()
    {
        agent         = GetComponent<NavMeshAgent>();
        agent.speed   = moveVelocity;
        currentHealth = maxHealth;
    }

    protected virtual void FixedUpdate()
    {
    }

    /// <summary>
    /// Takes a hit; true when it leaves the character dead.
    /// </summary>
    public bool OnHit(int p_Damage, bool p_LethalDamage)
    {
        ModifyCurrentHealth(p_LethalDamage ? -currentHealth : -p_Damage);
        return currentHealth <= 0;
    }

    public void ModifyCurrentHealth(int p_Amount)
    {
        currentHealth = System.Math.Clamp(currentHealth + p_Amount, 0, maxHealth);
    }

    public bool TargetCharacterBaseWithinSqRange(CharacterBase p_Target, float p_SquaredRange)
    {
        return (p_Target.transform.position - transform.position).sqrMagnitude < p_SquaredRange;
    }
}
