/*
 * Drives an enemy with a state machine. FixedUpdate adjusts suspicion and can force Dead or
 * Attack, while a coroutine started in Start runs one state coroutine at a time, each looping
 * until currentState changes. The states share currentState, currentTargetPosition,
 * currentViewDirection, sussMod and susAmount. Detection checks, body sightings or help requests
 * from nearby enemies may overwrite any of these. Alerts travel through CallReinforcements, which
 * calls RequestHelp on every living enemy within shoutDistance, and the World lists track living
 * enemies and bodies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.AI;

using Utility;

using Object = UnityEngine.Object;

public class EnemyBase : CharacterBase
{
    /// <summary>
    /// Flee has no case in AIBehaviour, so it runs the same default branch as Default.
    /// </summary>
    public enum e_State
    {
        Default,
        Dead,
        Flee,
        Guard,
        Investigate,
        Attack,
        Search,
    }

    /// <summary>
    /// Written from many places (FixedUpdate, state updates, DetectBody, RequestHelp); a running
    /// state coroutine sees a change only when its loop condition is next checked.
    /// </summary>
    public e_State currentState;

    /// <summary>
    /// Multiplier on susPerSecond: -1 drains suspicion, 0 holds it, 1 raises it; in Attack it is
    /// decremented on every unseen step, so the drain speeds up.
    /// </summary>
    [System.NonSerialized] public int sussMod;

    /// <summary>
    /// Kept within 0..100 by FixedUpdate; above susAggroGainAmount it forces Attack, and below
    /// susAggroLossAmount it ends an unseen Attack.
    /// </summary>
    public float susAmount;

    /// <summary>
    /// Null means no destination; Investigate drops to Default when it is null, and Search ends by
    /// clearing it.
    /// </summary>
    [System.NonSerialized] public Vector3? currentTargetPosition;
    [System.NonSerialized] public Vector3  currentViewDirection = Vector3.right;

    public float shoutDistance = 25.0f;

    /// <summary>
    /// Seeing the player within attentionDistance holds suspicion and within susDistance raises it;
    /// being within aggroDistance, or a wolf within wolfDetectionDistance, starts Attack.
    /// </summary>
    public float attentionDistance = 20;
    public float susDistance = 15;
    public float aggroDistance = 10;
    public float wolfDetectionDistance = 20;
    public float bodyDetectionDistance = 30;
    public float bodyObserveDistance = 3;


    /// <summary>
    /// A strike starts within the preferred distance but lands only if the player is still within
    /// the max distance after the wind-up.
    /// </summary>
    public float preferredMeleeAttackDistance = 2;
    public float maxMeleeAttackDistance = 3;

    public float preMeleeAttackTime  = 2.0f;
    public float postMeleeAttackTime = 2.0f;

    public float susPerSecond = 10.0f;

    public float susAggroGainAmount = 90.0f;
    public float susAggroLossAmount = 50.0f;


    /// <summary>
    /// Full angle in degrees; PositionVisible accepts targets up to half of it on either side of
    /// currentViewDirection, so 90 gives ±45°.
    /// </summary>
    public float coneOfVision = 90.0f;

    private float     m_WanderLookTimer   = 0.0f;
    public  Vector2   wanderLookTimeRange = new Vector2(3, 4);
    public  bool      isEaten             = false;
    public  float     decompositionTime   = 30;
    public  float     shoutAttackInterval = 30;
    /// <summary>
    /// Counts down to the next shout while attacking; it is parked at -1 outside Attack, so the
    /// first attacking step shouts at once.
    /// </summary>
    private float     m_ShoutTimer        = 0.0f;

    private CharacterAnimationController m_AnimController;
    private FaceSwap                     m_FaceSwap;
    private CharacterAudio               m_CharacterAudio;

    public enum e_RequestType
    {
        Death,
        FoundBody,
        AttackHuman,
        AttackWolf,
    }


    public EnemyBehaviourBase defaultBehaviour;

    /// <summary>
    /// Registers with World and launches the AI loop; enabling the agent after StartCoroutine works
    /// because the loop waits a physics step before any state touches the agent.
    /// </summary>
    protected void Start()
    {
        m_CharacterAudio = GetComponentInChildren<CharacterAudio>();
        m_AnimController = GetComponentInChildren<CharacterAnimationController>();
        m_FaceSwap       = GetComponentInChildren<FaceSwap>();
        World.instance.enemies.Add(this);
        StartCoroutine(AIBehaviour());

        agent.enabled = true;
    }

    /// <summary>
    /// Halts the AI loop together with any state or melee wait in progress.
    /// </summary>
    public void Stop()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Removes itself from both World lists so other enemies stop iterating over this object.
    /// </summary>
    private void OnDestroy()
    {
        World.instance.enemies.Remove(this);
        World.instance.bodies.Remove(this);
        StopAllCoroutines();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmo.DrawCircle(transform.position, shoutDistance, new Color(0.5f, 0.5f, 1));
        Gizmo.DrawCircle(transform.position, attentionDistance, new Color(1, 0.5f, 0));
        Gizmo.DrawCircle(transform.position, susDistance, new Color(1, 0.25f, 0));
        Gizmo.DrawCircle(transform.position, aggroDistance, new Color(1, 0.0f, 0));
        Gizmo.DrawCircle(transform.position, wolfDetectionDistance, new Color(1, 0.5f, 0.5f));
        Gizmo.DrawCircle(transform.position, bodyDetectionDistance, Color.blue);
        Gizmo.DrawCircle(transform.position, bodyObserveDistance, Color.green);

        if (currentTargetPosition != null)
        {
            Gizmo.DrawDirectionalLineMultiArrowConnection(transform.position, currentTargetPosition.Value, 1, 1, 5, Color.yellow);
        }

        // These edges match the cone that PositionVisible tests, drawn out to attentionDistance.
        var visionAngleVec = currentViewDirection * attentionDistance;
        var visionPoint1   = transform.position + Quaternion.Euler(0, -coneOfVision * 0.5f, 0f) * visionAngleVec;
        var visionPoint2   = transform.position + Quaternion.Euler(0, coneOfVision         * 0.5f, 0f) * visionAngleVec;
        Gizmo.DrawLineConnection(transform.position, visionPoint1, 1, Color.white);
        Gizmo.DrawLineConnection(transform.position, visionPoint2, 1, Color.white);
        Gizmo.DrawLineConnection(visionPoint1,       visionPoint2, 1, Color.white);
    }

    protected override void FixedUpdate()
    {
        // Zero health forces Dead on every step, which ends the running state loop so that
        // AIBehaviour switches to DeadState.
        if (currentHealth <= 0)
        {
            currentState = e_State.Dead;
        }
        else
        {
            // Update timers & AI-state.

            susAmount += sussMod * susPerSecond * Time.fixedDeltaTime;
            // Suspicion changes by sussMod × susPerSecond per second: with sussMod 1, susPerSecond
            // 10 and a 0.02 s step it gains 0.2 per step, rising from 0 to above 90 in about 9
            // seconds.
            susAmount =  Mathf.Clamp(susAmount, 0, 100);

            // Crossing the gain threshold forces Attack from any living state; a value of exactly
            // 90 does not trigger it.
            if (susAmount > susAggroGainAmount)
            {
                currentState = e_State.Attack;
            }

            // Outside Attack the timer runs down and parks at -1; inside Attack,
            // Update_AttackState does the countdown instead.
            m_ShoutTimer -= currentState == e_State.Attack ? 0.0f : Time.fixedDeltaTime;
            if (m_ShoutTimer < 0)
            {
                m_ShoutTimer = -1.0f;
            }
        }

        // Runs for dead enemies too, passing the current facing and the agent's speed to the
        // animation.
        m_AnimController.UpdateGraphic(currentViewDirection, agent.velocity.magnitude);

        base.FixedUpdate();
    }

    /// <summary>
    /// Running speed is moveVelocity × runModifier; FaceSwap is optional.
    /// </summary>
    private void SetEnraged(bool p_Enraged)
    {
        if (p_Enraged)
        {
            agent.speed = moveVelocity * runModifier;
            m_FaceSwap?.SetFaceMood(true);
        }
        else
        {
            agent.speed = moveVelocity;
            m_FaceSwap?.SetFaceMood(false);
        }
    }

    /// <summary>
    /// Each state coroutine is yielded to and runs until currentState changes, then the switch
    /// picks the next one. The first wait lets a physics step pass before any state runs.
    /// </summary>
    protected virtual IEnumerator AIBehaviour()
    {
        yield return new WaitForFixedUpdate();
        while (true)
        {
            switch (currentState)
            {
                case e_State.Search:
                {
                    yield return SearchState();
                    break;
                }
                case e_State.Guard:
                {
                    yield return GuardState();
                    break;
                }
                case e_State.Investigate:
                {
                    yield return InvestigateState();
                    break;
                }
                case e_State.Attack:
                {
                    yield return AttackState();
                    break;
                }
                case e_State.Dead:
                {
                    yield return DeadState();
                    break;
                }
                default:
                {
                    // When a behaviour component is assigned, it replaces IdleState for both
                    // Default and Flee.
                    if (defaultBehaviour != null)
                    {
                        yield return defaultBehaviour.InvokeBehaviour(e_State.Default, this);
                    }
                    else
                    {
                        yield return IdleState();
                    }

                    break;
                }
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Idle only drains suspicion and watches for bodies; DetectBody is what moves the enemy to
    /// Investigate.
    /// </summary>
    protected virtual IEnumerator IdleState()
    {
        sussMod = -1;
        while (currentState == e_State.Default)
        {
            yield return Update_IdleState();
        }
    }

    protected virtual IEnumerator Update_IdleState()
    {
        DetectBody();
        yield return new WaitForFixedUpdate();
    }

    protected virtual IEnumerator GuardState()
    {
        sussMod = -1;
        agent.ResetPath();

        // Random.Range with ints excludes 4, so the facing is 0, 90, 180 or 270 degrees from +X.
        currentViewDirection = Quaternion.Euler(0.0f, Random.Range(0, 4) * 90, 0.0f) * Vector3.right;
        while (currentState == e_State.Guard)
        {
            yield return Update_GuardState();
        }
    }

    /// <summary>
    /// The player check sets sussMod at three levels and can switch to Attack; the wolf test and
    /// the aggro test are independent, so either one is enough.
    /// </summary>
    protected virtual IEnumerator Update_GuardState()
    {
        if (PositionVisible(World.instance.playerCharacter.transform.position, attentionDistance))
        {
            sussMod = 0;
            if (World.instance.playerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf && PlayerWithinRange(wolfDetectionDistance))
            {
                currentState = e_State.Attack;
            }

            if (PlayerWithinRange(susDistance))
            {
                sussMod = 1;
                if (PlayerWithinRange(aggroDistance))
                {
                    currentState = e_State.Attack;
                }
            }
        }
        else
        {
            sussMod = -1;

            // When nothing is seen, the enemy turns 90° every wanderLookTimeRange seconds; the
            // timer starts at 0, so the first unseen step turns at once.
            m_WanderLookTimer -= Time.fixedDeltaTime;
            if (m_WanderLookTimer < 0.0f)
            {
                m_WanderLookTimer    = Random.Range(wanderLookTimeRange.x, wanderLookTimeRange.y);
                currentViewDirection = Quaternion.Euler(0.0f, 90.0f, 0.0f) * currentViewDirection;

                // Guard is left for Default only at a turn, and only when no body lies within
                // attentionDistance.
                if (FindBodiesInRadius(attentionDistance).Count == 0)
                {
                    currentState = e_State.Default;
                }
            }
        }

        yield return new WaitForFixedUpdate();
    }

    protected virtual IEnumerator InvestigateState()
    {
        sussMod = -1;
        // With no target, the loop's first update sends the enemy to Default.
        if (currentTargetPosition != null)
        {
            agent.isStopped = false;
            agent.SetDestination(currentTargetPosition.Value);
        }

        while (currentState == e_State.Investigate)
        {
            yield return Update_InvestigateState();
        }
    }

    protected virtual IEnumerator Update_InvestigateState()
    {
        if (PositionVisible(World.instance.playerCharacter.transform.position, attentionDistance))
        {
            sussMod = 0;
            if (World.instance.playerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf && PlayerWithinRange(wolfDetectionDistance))
            {
                currentState = e_State.Attack;
            }

            if (PlayerWithinRange(susDistance))
            {
                sussMod = 1;
                if (PlayerWithinRange(aggroDistance))
                {
                    currentState = e_State.Attack;
                }
            }
        }

        if (currentTargetPosition != null)
        {
            // remainingDistance is read only once the path is computed; arriving within
            // bodyObserveDistance switches to Guard, and a body that close also alerts nearby
            // enemies.
            if (!agent.pathPending && agent.remainingDistance < bodyObserveDistance)
            {
                currentState = e_State.Guard;
                if (FindBodiesInRadius(bodyObserveDistance).Count > 0)
                {
                    CallReinforcements(e_RequestType.FoundBody);
                }
            }

            // Faces the direction of travel while walking.
            UpdateCurrentViewViaNavmesh();
        }
        else
        {
            currentState = e_State.Default;
        }

        yield return new WaitForFixedUpdate();
    }

    protected virtual IEnumerator SearchState()
    {
        sussMod = -1;
        // Search runs at enraged speed and restores normal speed when it ends.
        SetEnraged(true);

        agent.isStopped = false;
        if (currentTargetPosition != null)
        {
            currentViewDirection = (currentTargetPosition.Value - transform.position).normalized;
            agent.SetDestination(currentTargetPosition.Value);
        }

        while (currentState == e_State.Search)
        {
            yield return Update_SearchState();
        }

        SetEnraged(false);
    }

    protected virtual IEnumerator Update_SearchState()
    {
        Vector3 playerPosition = World.instance.playerCharacter.transform.position;
        if (PositionVisible(playerPosition, attentionDistance))
        {
            sussMod = 0;
            if (World.instance.playerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf && PlayerWithinRange(wolfDetectionDistance))
            {
                currentState = e_State.Attack;
            }

            if (PlayerWithinRange(susDistance))
            {
                sussMod = 1;
                // Sets a new path when the player is more than 1 unit (squared distance 1) from
                // the current target.
                if ((currentTargetPosition.Value - playerPosition).sqrMagnitude > 1.0f)
                {
                    // We lost track of the player, search again.
                    agent.isStopped         = false;
                    currentTargetPosition   = playerPosition;
                    agent.SetDestination(currentTargetPosition.Value);
                }

                if (PlayerWithinRange(aggroDistance))
                {
                    currentState = e_State.Attack;
                }
            }
        }
        else
        {
            sussMod         = -1;
        }

        UpdateCurrentViewViaNavmesh();

        // Search ends once suspicion is below 10 and the destination is within 2 units; with
        // sussMod -1 and susPerSecond 10, the value of 90 set by RequestHelp drops below 10 in
        // about 8 seconds.
        if (susAmount < 10 && !agent.pathPending && agent.remainingDistance < 2.0f)
        {
            agent.isStopped       = true;
            currentTargetPosition = null;
            currentState          = e_State.Default;
        }

        yield return new WaitForFixedUpdate();
    }

    protected virtual IEnumerator DeadState()
    {
        // Runs once per death: plays audio, registers the body once, reports the kill and alerts
        // nearby enemies with Death.
        m_CharacterAudio?.PlayAudio(CharacterAudio.AudioType.deathAudio);
        agent.isStopped = true;
        if (!World.instance.bodies.Contains(this))
        {
            World.instance.bodies.Add(this);
        }

        World.instance.OnEnemyKilled();

        CallReinforcements(e_RequestType.Death);

        m_AnimController.UpdateDeath();

        // The agent is replaced by a NavMeshObstacle so that other agents path around the body.
        agent.enabled = false;
        var t_DecompState = decompositionTime;
        var t_Obs         = gameObject.AddComponent<NavMeshObstacle>();
        var t_Scale       = transform.localScale;
        while (currentState == e_State.Dead)
        {
            t_DecompState               -= Time.fixedDeltaTime;
            // Height shrinks linearly with the remaining time, e.g. decompositionTime 30 gives
            // scale y 0.5 after 15 s; x and z are set to 1.
            transform.localScale        =  new Vector3(1, t_DecompState / decompositionTime, 1);
            // The body is removed and destroyed when its time runs out or it has been eaten.
            if (t_DecompState < 0 || isEaten)
            {
                World.instance.bodies.Remove(this);
                Destroy(gameObject);
            }

            yield return new WaitForFixedUpdate();
        }

        // Reached only if the state leaves Dead before destruction; it restores the original
        // scale, removes the obstacle and re-enables the agent.
        transform.localScale = t_Scale;
        Destroy(t_Obs);
        agent.enabled = true;

        World.instance.bodies.Remove(this);
    }

    protected virtual IEnumerator AttackState()
    {
        // The first visible-player check compares against World.impossiblePosition and, unless the
        // player is within about 1.41 units of it, sets a path to the player.
        currentTargetPosition = World.instance.impossiblePosition;

        // Attack holds full suspicion for as long as the player stays in view.
        susAmount = 100.0f;
        sussMod   = 0;
        SetEnraged(true);
        while (currentState == e_State.Attack)
        {
            yield return Update_AttackState();
        }

        SetEnraged(false);
    }

    protected virtual IEnumerator Update_AttackState()
    {
        if (World.instance.playerCharacter != null)
        {
            Vector3 playerPosition = World.instance.playerCharacter.transform.position;
            // Tracking continues while the player is in the view cone within susDistance, or
            // within 5 units in any direction.
            if (PositionVisible(playerPosition, susDistance) || PositionWithinRange(playerPosition, 5.0f))
            {
                sussMod = 0;
                // Sets a new path only when the player has moved more than about 1.41 units
                // (squared distance 2) from the last target.
                if ((playerPosition - currentTargetPosition.Value).sqrMagnitude > 2.0f)
                {
                    currentTargetPosition = playerPosition;
                    agent.isStopped       = false;
                    agent.SetDestination(currentTargetPosition.Value);
                }
            }
            else
            {
                // Each unseen step lowers sussMod by one more, so the losses grow: 0.2, 0.4, 0.6…
                // per 0.02 s step with susPerSecond 10. Suspicion goes from 100 to below 50 in
                // about 22 steps, and seeing the player again resets sussMod to 0.
                sussMod--;
                if (susAggroLossAmount > susAmount)
                {
                    currentState = e_State.Search;
                }
            }

            UpdateCurrentViewViaNavmesh();
            // Shouts for help every shoutAttackInterval seconds while attacking, always with
            // AttackHuman.
            m_ShoutTimer -= Time.fixedDeltaTime;
            if (m_ShoutTimer < 0)
            {
                m_ShoutTimer = shoutAttackInterval;
                CallReinforcements(e_RequestType.AttackHuman);
            }


            // Within the preferred distance, the enemy faces the player and runs the blocking
            // melee routine, which pauses this loop for the wind-up and the recovery.
            if (PlayerWithinRange(preferredMeleeAttackDistance))
            {
                currentViewDirection = (playerPosition - transform.position).normalized;
                yield return Update_AttackState_Attack();
            }
        }

        yield return new WaitForFixedUpdate();
    }

    protected virtual IEnumerator Update_AttackState_Attack()
    {
        // The agent stays stopped for preMeleeAttackTime + postMeleeAttackTime, which is 4 s with
        // the default values.
        agent.isStopped = true;
        m_AnimController.UpdateAttack();
        yield return new WaitForSeconds(preMeleeAttackTime);
        // A death during the wind-up cancels the strike, and DeadState takes over the agent.
        if (currentState == e_State.Dead)
        {
            yield break;
        }

        // The hit lands only if the player is still within maxMeleeAttackDistance after the
        // wind-up, so stepping back past 3 units avoids it.
        if (PlayerWithinRange(maxMeleeAttackDistance))
        {
            m_CharacterAudio?.PlayAudio(CharacterAudio.AudioType.hitAudio);
            World.instance.playerCharacter.OnHit(damage, lethalDamage);
        }

        yield return new WaitForSeconds(postMeleeAttackTime);
        agent.isStopped = false;
    }


    /// Body functions

    private EnemyBase FindClosestBodyInRadius(float p_Dist)
    {
        // The threshold shrinks to each closer hit, so the last body stored is the nearest; the
        // result is null when no body is strictly inside p_Dist.
        var t_SqrDist      = p_Dist * p_Dist;
        EnemyBase t_Body = null;
        foreach (var t_WorldBody in World.instance.bodies)
        {
            float delta = (transform.position - t_WorldBody.transform.position).sqrMagnitude;
            if (delta < t_SqrDist)
            {
                t_Body    = t_WorldBody;
                t_SqrDist = delta;
            }
        }

        return t_Body;
    }

    private List<EnemyBase> FindBodiesInRadius(float p_Dist)
    {
        // Compares squared distances to avoid square roots; the test is strict and includes this
        // enemy if it is itself in bodies.
        var t_SqrDist = p_Dist * p_Dist;
        var t_List    = new List<EnemyBase>();
        foreach (var t_WorldBody in World.instance.bodies)
        {
            float delta = (transform.position - t_WorldBody.transform.position).sqrMagnitude;
            if (delta < t_SqrDist)
            {
                t_List.Add(t_WorldBody);
            }
        }

        return t_List;
    }


    /// Try Detect body

    public void DetectBody()
    {
        var t_List = FindBodiesInRadius(bodyDetectionDistance);
        for (var i = 0; i < t_List.Count; i++)
        {
            // Stepping i back after RemoveAt keeps the next element from being skipped.
            if (!PositionVisible(t_List[i].transform.position, bodyDetectionDistance))
            {
                t_List.RemoveAt(i);
                i--;
            }
        }

        // Large squared-distance start value; every remaining candidate is already within
        // bodyDetectionDistance.
        float     t_Dist = 999999.9f;
        EnemyBase t_Body = null;
        foreach (var t_WorldBody in t_List)
        {
            float delta = (transform.position - t_WorldBody.transform.position).sqrMagnitude;
            if (delta < t_Dist)
            {
                t_Dist = delta;
                t_Body = t_WorldBody;
            }
        }

        // Seeing a body switches to Investigate at that body's position, overriding the state of
        // whichever code called this.
        if (t_Body != null)
        {
            currentState          = e_State.Investigate;
            currentTargetPosition = t_Body.transform.position;
        }
    }


    /// Utilities

    public bool PlayerWithinRange(float p_Range)
    {
        if (World.instance.playerCharacter == null)
        {
            return false;
        }

        return PositionWithinRange(World.instance.playerCharacter.transform.position, p_Range);
    }

    public bool PositionWithinRange(Vector3 p_Pos, float p_Range)
    {
        var t_SqrDist = p_Range * p_Range;
        return (p_Pos - transform.position).sqrMagnitude < t_SqrDist;
    }

    public void UpdateCurrentViewViaNavmesh()
    {
        // Keeps the last facing when the agent is almost still (speed under about 0.03), which
        // also avoids normalizing a near-zero vector.
        if (agent.velocity.sqrMagnitude > 0.001f)
        {
            currentViewDirection = agent.velocity;
            currentViewDirection.Normalize();
        }
    }

    public bool PositionVisible(Vector3 p_Position, float p_Range)
    {
        // Returns false for any position, bodies included, while there is no player.
        if (World.instance.playerCharacter == null)
        {
            return false; // in the exit tunnel.
        }

        var t_SqrDist = p_Range * p_Range;
        // A target exactly at the range still counts; visibility is decided by distance and facing
        // only, with no obstruction test.
        if ((p_Position - transform.position).sqrMagnitude > t_SqrDist)
        {
            return false;
        }

        var t_LookAngle = Vector3.Angle(p_Position - transform.position, currentViewDirection);
        if (coneOfVision * 0.5f < t_LookAngle)
        {
            return false;
        }

        return true;
    }

    private List<EnemyBase> FindLivingEnemiesInRadius(float p_Dist)
    {
        var t_SqrDist = p_Dist * p_Dist;
        var t_List    = new List<EnemyBase>();
        foreach (var t_WorldEnemy in World.instance.enemies)
        {
            // Skips destroyed entries, itself and the dead, so only living neighbours are
            // collected.
            if (t_WorldEnemy == null || t_WorldEnemy == this || t_WorldEnemy.currentState == e_State.Dead)
            {
                continue;
            }
            
            if ((transform.position - t_WorldEnemy.transform.position).sqrMagnitude < t_SqrDist)
            {
                t_List.Add(t_WorldEnemy);
            }
        }

        return t_List;
    }

    // Help functions

    public void RequestHelp(EnemyBase p_Requestee, e_RequestType p_Reason, int p_AmountRequested)
    {
        // An attacking enemy ignores all help requests.
        if (currentState == e_State.Attack)
        {
            return; // already in attack.
        }

        var t_TargetPos = p_Requestee.transform.position;

        switch (p_Reason)
        {
            case e_RequestType.AttackHuman:
            case e_RequestType.AttackWolf:
                currentState          = e_State.Search;
                currentTargetPosition = t_TargetPos;
                currentViewDirection  = (t_TargetPos - transform.position).normalized;
                // Setting suspicion to exactly the gain amount does not force Attack by itself,
                // but any further rise does.
                susAmount             = susAggroGainAmount;
                if (PositionVisible(World.instance.playerCharacter.transform.position, attentionDistance))
                {
                    currentState = e_State.Attack;
                }

                break;

            case e_RequestType.Death:
                currentState          = e_State.Search;
                currentTargetPosition = t_TargetPos;
                currentViewDirection  = (t_TargetPos - transform.position).normalized;
                if (PositionVisible(World.instance.playerCharacter.transform.position, attentionDistance))
                {
                    currentState = e_State.Attack;
                }

                break;

            // FoundBody keeps the current view direction and, when the player is in view, raises
            // suspicion to at least susAggroLossAmount.
            case e_RequestType.FoundBody:
                currentState          = e_State.Search;
                currentTargetPosition = t_TargetPos;
                if (PositionVisible(World.instance.playerCharacter.transform.position, attentionDistance))
                {
                    if (susAmount < susAggroLossAmount)
                    {
                        susAmount = susAggroLossAmount;
                    }
                }

                break;
        }
    }

    private void CallReinforcements(e_RequestType p_Reason)
    {
        // The scream plays on every call, even when no enemy is in range.
        m_CharacterAudio?.PlayAudio(CharacterAudio.AudioType.helpScreamAudio);
        foreach (var t_WorldEnemy in FindLivingEnemiesInRadius(shoutDistance))
        {
            t_WorldEnemy.RequestHelp(this, p_Reason, World.instance.enemies.Count);
        }
    }
}
