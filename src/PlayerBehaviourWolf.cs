/*
 * Runs the player's wolf form as coroutines driven by the character's state loop. In the default
 * state the wolf roams toward random points biased along +x. It looks for the nearest dead body
 * and then the nearest living enemy, and switches the character to Healing or Attacking when one
 * is found. Those states walk the NavMeshAgent to the chosen target, wait through the pre and post
 * timers, then eat the body or hit the enemy and return to Default. m_CurrentTargetEnemy and
 * m_CurrentTargetPosition carry the choice from detection into the attack and heal loops, and
 * player input bends the agent's velocity in every moving step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBehaviourWolf : PlayerBehaviourBase
{
    /// <summary>
    /// Goal the agent is walking to; null means the next default update picks a new roam point.
    /// </summary>
    private Vector3? m_CurrentTargetPosition = null;
    /// <summary>
    /// Target picked by detection and read by the attack and heal loops; null ends those loops and
    /// sends the character back to Default.
    /// </summary>
    public EnemyBase m_CurrentTargetEnemy = null;

    /// <summary>
    /// Counts down in fixed time steps; when it drops below zero a new roam point is chosen even if
    /// the old one was not reached.
    /// </summary>
    private float m_RoamSwitchTimer = 0.0f;

    public float maxSingleStepRoamDistance = 40.0f;
    public float minSingleStepRoamDistance = 20.0f;

    public float bodyDetectionDistance = 30.0f;
    public float enemyDetectionDistance = 25.0f;

    /// <summary>
    /// Share of the agent's speed given to player input, with the rest following the path; 0
    /// ignores input and 1 ignores the path.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float inputInfluence = 0.5f;

    public int healAmount = 1;

    public BloodLustLineController bloodlustController;

    public float roamSwitchTime = 10.0f;

    public override IEnumerator DefaultState()
    {
        // Clearing the goal makes the first default update pick a fresh roam point rather than
        // keep an attack or heal target.
        m_CurrentTargetPosition = null;

        yield return base.DefaultState();
    }

    public override IEnumerator Update_DefaultState()
    {
        // Calculate direction
        m_RoamSwitchTimer -= Time.fixedDeltaTime;
        // A new roam point is chosen when there is none or the timer ran out, and the timer
        // restarts at the same moment.
        if (!m_CurrentTargetPosition.HasValue || m_RoamSwitchTimer < 0.0f)
        {
            m_RoamSwitchTimer = roamSwitchTime;

            // Walk in a single direction.
            Vector3 t_RoamVector = Random.onUnitSphere;
            t_RoamVector.y = 0.0f;
            // Flattening to the ground plane and shifting x by 1.5 keeps x between 0.5 and 2.5, so
            // every roam step heads toward +x.
            t_RoamVector.x += 1.5f;
            // The length is min plus (max − min) times the shifted vector's length; e.g. (1.5, 0,
            // 0.8) has length 1.7, giving 20 + 20 × 1.7 = 54 units with the defaults.
            t_RoamVector = (t_RoamVector.normalized * minSingleStepRoamDistance) + (t_RoamVector * (maxSingleStepRoamDistance - minSingleStepRoamDistance));
            // Only z is clamped, keeping the goal between the world's side boundaries.
            m_CurrentTargetPosition = World.instance.ClampToWorld(transform.position + t_RoamVector);

            m_PlayerCharacter.agent.isStopped = false;
            m_PlayerCharacter.agent.SetDestination(m_CurrentTargetPosition.Value);
        }

        // pathPending is checked first because remainingDistance may not reflect a path still
        // being computed. On arrival the agent stops and the goal is cleared, so the next step
        // picks a new one.
        if (!m_PlayerCharacter.agent.pathPending && m_PlayerCharacter.agent.remainingDistance < 2.0f)
        {
            m_PlayerCharacter.agent.isStopped = true;
            m_CurrentTargetPosition = null;
        }

        // Check for Dead Bodies
        // If found, go towards closest dead body within range.
        if (MovingState_DeadBodyDetection())
        {
            // Bodies are checked before enemies, so a reachable meal wins over a fight;
            // TrySetState is ignored while the character is transitioning.
            m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Healing);
        }
        // Check for living Enemies
        // If found, go towards closest living enemy within range.
        else if (MovingState_EnemyDetection())
        {
            m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Attacking);
        }

        // Manipulate Movement based on player input.
        MovingState_PlayerInput();

        // Yielding once per physics step matches the fixedDeltaTime subtracted from the roam
        // timer.
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Blends WASD input into the agent's velocity; both the roam step and the approach loop call
    /// it every step.
    /// </summary>
    private void MovingState_PlayerInput()
    {
        float t_Sprint = 1f;

        Vector3 t_MoveVector = m_PlayerCharacter.GetInputMoveVector();

        if (Input.GetKey(KeyCode.LeftShift))
        {
            t_Sprint = m_PlayerCharacter.runModifier;
        }

        // Only the direction of m_Velocity feeds the agent below; its magnitude, scaled by
        // moveVelocity and the Shift modifier, is stored on the character.
        m_PlayerCharacter.m_Velocity = t_MoveVector.normalized * m_PlayerCharacter.moveVelocity * t_Sprint;
        // With no keys held the agent keeps the velocity it chose itself.
        if (m_PlayerCharacter.agent && m_PlayerCharacter.m_Velocity != Vector3.zero)
        {
            // Direction toward the next corner of the path; Vector3.Normalize gives zero if the
            // agent already stands on it.
            Vector3 t_AgentVelocity = Vector3.Normalize(m_PlayerCharacter.agent.steeringTarget - m_PlayerCharacter.transform.position);
            Vector3 t_MoveInput = Vector3.Normalize(m_PlayerCharacter.m_Velocity);

            float t_DotBoost = Vector3.Dot(t_AgentVelocity, t_MoveInput);
            t_DotBoost /= 2.0f;
            // Maps the dot product from −1..1 to 0.5..1.5, so input along the path gets one and a
            // half times its share and input against it gets half.
            t_DotBoost += 1.0f;

            // ClampMagnitude on a unit vector just shortens it to the given length, so the two
            // parts split agent.speed by inputInfluence.
            t_AgentVelocity = m_PlayerCharacter.agent.speed * Vector3.ClampMagnitude(t_AgentVelocity, 1.0f - inputInfluence);
            t_MoveInput = m_PlayerCharacter.agent.speed * t_DotBoost * Vector3.ClampMagnitude(t_MoveInput, inputInfluence);

            // Example with inputInfluence 0.5: input along the path gives speed × (0.5 + 0.5 ×
            // 1.5) = 1.25 × speed. Input at a right angle gives two perpendicular halves, about
            // 0.71 × speed.
            Vector3 t_AgentVectorVelocity = t_MoveInput + t_AgentVelocity;
            m_PlayerCharacter.agent.velocity = t_AgentVectorVelocity;
        }
    }

    /// <summary>
    /// Picks the nearest dead body within bodyDetectionDistance and stores it as the target, but
    /// only in wolf form.
    /// </summary>
    private bool MovingState_DeadBodyDetection()
    {
        List<EnemyBase> t_FoundBodies = FindBodiesInRadius(bodyDetectionDistance);

        // Starts as a very large squared range. Each accepted body narrows it to that body's
        // squared distance, so a later body is taken only if it passes the tighter range.
        float t_SmallestDistance = 999999.9f;
        EnemyBase t_Body = null;
        foreach (EnemyBase t_Enemy in t_FoundBodies)
        {
            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(t_Enemy, t_SmallestDistance))
            {
                t_SmallestDistance = (transform.position - t_Enemy.transform.position).sqrMagnitude;
                t_Body = t_Enemy;
            }
        }

        // In human form a found body is ignored, the method reports false and the target is left
        // as it was.
        if (t_Body != null && m_PlayerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf)
        {
            m_CurrentTargetEnemy = t_Body;
            m_CurrentTargetPosition = t_Body.transform.position;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same nearest pick as the body search, over living enemies within enemyDetectionDistance.
    /// </summary>
    private bool MovingState_EnemyDetection()
    {
        List<EnemyBase> t_FoundEnemies = FindLivingEnemiesInRadius(enemyDetectionDistance);

        float t_SmallestDistance = 999999.9f;
        EnemyBase t_Enemy = null;
        foreach (EnemyBase t_FoundEnemy in t_FoundEnemies)
        {
            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(t_FoundEnemy, t_SmallestDistance))
            {
                t_SmallestDistance = (transform.position - t_FoundEnemy.transform.position).sqrMagnitude;
                t_Enemy = t_FoundEnemy;
            }
        }

        if (t_Enemy != null && m_PlayerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf)
        {
            m_CurrentTargetEnemy = t_Enemy;
            m_CurrentTargetPosition = t_Enemy.transform.position;
            return true;
        }

        return false;
    }

    private List<EnemyBase> FindBodiesInRadius(float p_Dist)
    {
        // The range is passed squared to match the squared-range parameter; e.g. 30 becomes 900.
        float t_Distsq = p_Dist * p_Dist;

        List<EnemyBase> t_FoundBodies = new List<EnemyBase>();
        foreach (EnemyBase t_Body in World.instance.bodies)
        {
            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(t_Body, t_Distsq))
            {
                t_FoundBodies.Add(t_Body);
            }
        }
        return t_FoundBodies;
    }

    private List<EnemyBase> FindLivingEnemiesInRadius(float p_Dist)
    {
        float t_Distsq = p_Dist * p_Dist;

        List<EnemyBase> t_FoundEnemies = new List<EnemyBase>();
        foreach (EnemyBase t_Enemy in World.instance.enemies)
        {
            // Destroyed entries and enemies in the Dead state are skipped, so only living ones
            // count.
            if (t_Enemy == null)
            {
                continue;
            }

            if (t_Enemy.currentState == EnemyBase.e_State.Dead)
            {
                continue;
            }

            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(t_Enemy, t_Distsq))
            {
                t_FoundEnemies.Add(t_Enemy);
            }
        }
        return t_FoundEnemies;
    }

    /// <summary>
    /// Turns the wolf back into a human. The path and velocity are cleared, then the override lets
    /// Default replace Transitioning, which TrySetState would otherwise refuse.
    /// </summary>
    public override IEnumerator Update_TransitionState()
    {
        m_PlayerCharacter.agent.ResetPath();
        m_PlayerCharacter.agent.velocity = Vector3.zero;
        m_PlayerCharacter.currentWereWolfState = PlayerCharacterBase.e_WereWolfState.Human;
        m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Default, true);
        // From here the main loop dispatches to the human behaviour, and only the human graphic
        // stays active.
        m_PlayerCharacter.currentBehaviour = m_PlayerCharacter.humanBehaviour;

        m_PlayerCharacter.wolfAnimator.gameObject.SetActive(false);
        m_PlayerCharacter.humanAnimator.gameObject.SetActive(true);

        yield return null;
    }

    /// <summary>
    /// Runs attack rounds until something moves the character out of Attacking, with the bloodlust
    /// line drawn from the wolf to the target meanwhile.
    /// </summary>
    public override IEnumerator AttackingState()
    {
        // A far-off goal that has a value makes the approach loop's first drift check exceed its
        // threshold and re-path to the enemy, and gives .Value a goal to read.
        m_CurrentTargetPosition = World.instance.impossiblePosition;

        bloodlustController.start = transform;
        bloodlustController.end = m_CurrentTargetEnemy?.transform;

        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Attacking)
        {
            yield return Update_AttackingState();
        }

        // Clearing the end removes the line once the state has changed.
        bloodlustController.end = null;
    }

    public override IEnumerator Update_AttackingState()
    {
        // Walks until within preferredAttackDistance, or until the state changes or the target is
        // gone.
        yield return Update_MoveTowardsEnemy(PlayerCharacterBase.e_State.Attacking, m_PlayerCharacter.preferredAttackDistance);
        if (m_CurrentTargetEnemy == null)
        {
            m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Default);
            yield break;
        }

        // The strike range is wider than the approach distance (2.5 against 1.5 by default), so an
        // enemy reached by the approach is inside it.
        float t_MaxAttDistSq = m_PlayerCharacter.maxAttackDistance * m_PlayerCharacter.maxAttackDistance;
        if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(m_CurrentTargetEnemy, t_MaxAttDistSq))
        {
            m_PlayerCharacter.agent.isStopped = true;
            m_PlayerCharacter.agent.velocity = Vector3.zero;

            m_PlayerCharacter.wolfAnimator.UpdateAttack();

            yield return new WaitForSeconds(m_PlayerCharacter.preAttackTime);
            // The range is checked again after the wind-up because the enemy may have moved; if it
            // has, the round only waits postAttackTime and the next round approaches again.
            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(m_CurrentTargetEnemy, t_MaxAttDistSq))
            {
                // A true result from OnHit ends the attack and returns to Default; otherwise later
                // rounds keep hitting the same target.
                if (m_CurrentTargetEnemy.OnHit(m_PlayerCharacter.damage, m_PlayerCharacter.lethalDamage))
                {
                    m_CurrentTargetEnemy = null;
                    m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Default);
                }
            }
            yield return new WaitForSeconds(m_PlayerCharacter.postAttackTime);
        }
    }

    /// <summary>
    /// Mirrors AttackingState for eating a body, with the same far-off goal and bloodlust line.
    /// </summary>
    public override IEnumerator HealingState()
    {
        m_CurrentTargetPosition = World.instance.impossiblePosition;

        bloodlustController.start = transform;
        bloodlustController.end = m_CurrentTargetEnemy?.transform;

        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Healing)
        {
            yield return Update_HealingState();
        }

        bloodlustController.end = null;
    }

    public override IEnumerator Update_HealingState()
    {
        yield return Update_MoveTowardsEnemy(PlayerCharacterBase.e_State.Healing, m_PlayerCharacter.preferredHealDistance);
        if (m_CurrentTargetEnemy == null)
        {
            m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Default);
            yield break;
        }

        float t_MaxHealDistSq = m_PlayerCharacter.maxHealDistance * m_PlayerCharacter.maxHealDistance;
        if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(m_CurrentTargetEnemy, t_MaxHealDistSq))
        {
            m_PlayerCharacter.agent.isStopped = true;
            m_PlayerCharacter.agent.velocity = Vector3.zero;
            
            m_PlayerCharacter.wolfAnimator.UpdateEat();

            yield return new WaitForSeconds(m_PlayerCharacter.preHealTimer);
            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(m_CurrentTargetEnemy, t_MaxHealDistSq))
            {
                // A successful bite heals healAmount, marks the body as eaten and ends healing, so
                // one bite per body.
                m_PlayerCharacter.ModifyCurrentHealth(healAmount);
                m_CurrentTargetEnemy.isEaten = true;
                m_CurrentTargetEnemy = null;
                m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Default);
            }
            yield return new WaitForSeconds(m_PlayerCharacter.postHealTimer);
        }
    }

    /// <summary>
    /// Shared approach loop for attacking and healing. It ends when the target is within
    /// p_Distance, the target is cleared or the state leaves p_CallingState.
    /// </summary>
    public IEnumerator Update_MoveTowardsEnemy(PlayerCharacterBase.e_State p_CallingState, float p_Distance)
    {
        float t_DistSq = p_Distance * p_Distance;
        while (m_PlayerCharacter.currentState == p_CallingState && m_CurrentTargetEnemy != null)
        {
            if (m_PlayerCharacter.TargetCharacterBaseWithinSqRange(m_CurrentTargetEnemy, t_DistSq))
            {
                yield break;
            }

            // The agent re-paths only when the target has drifted more than about 1.41 units
            // (squared distance 2) from the last goal, so a still target does not get a new path
            // every step.
            if ((m_CurrentTargetEnemy.transform.position - m_CurrentTargetPosition.Value).sqrMagnitude > 2.0f)
            {
                m_CurrentTargetPosition = m_CurrentTargetEnemy.transform.position;
                m_PlayerCharacter.agent.ResetPath();
                m_PlayerCharacter.agent.SetDestination(m_CurrentTargetPosition.Value);
                m_PlayerCharacter.agent.isStopped = false;
            }

            // Player input keeps steering during the approach as well.
            MovingState_PlayerInput();

            yield return new WaitForFixedUpdate();
        }
    }
}
