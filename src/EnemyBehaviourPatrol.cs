/*
 * Walks an enemy along offsets from its spawn position, either wrapping around (Loop) or reversing
 * at the ends (Mirror), while watching for the player. InvokeBehaviour heads for the nearest
 * point, then runs Update_PatrolState repeatedly until the enemy's currentState leaves the state
 * it was started for. Each step either steers toward the current point or, once within
 * deviationAllowed, advances the index and sets a new destination. It then rates the player's
 * visibility into sussMod and may switch the enemy to Attack.
 */
using System.Collections;
using UnityEngine;

public class EnemyBehaviourPatrol : EnemyBehaviourBase
{
    public enum e_PatrolMode
    {
        Loop,
        Mirror
    }

    public float     deviationAllowed    = 1f;
    public e_PatrolMode patrolMode;
    public bool allowMovementWhenSeeingPlayer = true;
    
    /// <summary>
    /// Added to the point index each arrival: 1 walks forward and -1 backward; Mirror mode flips it
    /// at the ends.
    /// </summary>
    public int direction = 1;
    public  Vector3[]  points = new Vector3[] { new Vector3(10, 0, 0), new Vector3(-10, 0, 0), new Vector3(-10, 0, 10) };

    /// <summary>
    /// Placeholder until Awake runs; OnDrawGizmos treats a y above 6900 as not yet set and uses the
    /// current position instead.
    /// </summary>
    private Vector3 m_StartPoint = new Vector3(0,6969,0);
    private int     m_TargetPointIdx;
    
    private void Awake()
    {
        m_StartPoint = transform.position;
    }

    private void OnDrawGizmos()
    {
        if (points.Length < 2)
            return;

        Vector3 t_StartPoint = m_StartPoint;
        if (t_StartPoint.y > 6900)
            t_StartPoint = transform.position;

        if (patrolMode == e_PatrolMode.Loop)
        {
            for (var i = 0; i < points.Length - 1; i++)
            {
                Utility.Gizmo.DrawDirectionalLineConnection(t_StartPoint + points[i], t_StartPoint + points[i + 1], 0.5f, 1, Color.green);
            }

            if (patrolMode == e_PatrolMode.Loop)
            {
                Utility.Gizmo.DrawDirectionalLineConnection(t_StartPoint + points[points.Length - 1], t_StartPoint + points[0], 0.5f, 2, new Color(0f, 0.5f, 0f));
            }
        }
        else
        {
            for (var i = 0; i < points.Length - 1; i++)
            {
                Utility.Gizmo.DrawDirectionalLineConnection(t_StartPoint + points[i], t_StartPoint + points[i + 1], 0.5f, 1, Color.green);
                Utility.Gizmo.DrawDirectionalLineConnection(t_StartPoint + points[i + 1], t_StartPoint + points[i], 0.75f, 1, new Color(0f, 0.5f, 0f));
            }
        }
    }

    public override IEnumerator InvokeBehaviour(EnemyBase.e_State p_State, EnemyBase p_Enemy)
    {
        p_Enemy.sussMod = -1;
        //find closest point in patrol to enemy:
        m_TargetPointIdx = FindClosestPointIdxOnPatrol(transform.position);
        // -1 only when points is empty or every point is beyond the search cutoff, and then the
        // behaviour ends at once.
        if (m_TargetPointIdx == -1)
            yield break;

        p_Enemy.currentTargetPosition = GetWorldPoint(m_TargetPointIdx);
        p_Enemy.agent.isStopped       = false;
        p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
        
        // Each step ends with a fixed-update wait, so this runs one step per physics tick and sees
        // a state change at the next check.
        while (p_Enemy.currentState == p_State)
        {
            yield return Update_PatrolState(p_Enemy);
        }
    }

    protected virtual IEnumerator Update_PatrolState(EnemyBase p_Enemy)
    {
        // Outside deviationAllowed the enemy keeps steering. Inside it, with at least two points,
        // it picks the next point, so a single-point patrol just holds position.
        if ((transform.position - GetWorldPoint(m_TargetPointIdx)).sqrMagnitude > (deviationAllowed * deviationAllowed))
        {
            // sussMod still holds the previous step's rating here, because it is recomputed at the
            // end of the step. With movement disallowed, the enemy halts while the player was seen
            // last step and resumes once the player is not.
            if (allowMovementWhenSeeingPlayer || p_Enemy.sussMod < 0)
            {
                if (p_Enemy.agent.isStopped)
                {
                    p_Enemy.agent.isStopped = false;
                }
            }
            else if (!p_Enemy.agent.isStopped)
            {
                p_Enemy.agent.isStopped = true;
            }

            p_Enemy.UpdateCurrentViewViaNavmesh();
            if (p_Enemy.agent.isPathStale)
            {
                p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
                
            }
        }
        else if (points.Length > 1)
        {
            //ON POINT
            
                
            if (patrolMode == e_PatrolMode.Loop)
            {
                // Loop wraps both ways: with 3 points, index 2 + 1 becomes 0 and index 0 - 1
                // becomes 2.
                m_TargetPointIdx += direction;
                if (m_TargetPointIdx >= points.Length)
                {
                    m_TargetPointIdx = 0;
                }

                if (m_TargetPointIdx < 0)
                {
                    m_TargetPointIdx = points.Length - 1;
                }

                p_Enemy.agent.ResetPath();
                
                p_Enemy.currentTargetPosition = GetWorldPoint(m_TargetPointIdx);
                p_Enemy.agent.isStopped       = false;
                p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
                
            }
            else
            {
                // Mirror bounces: with 3 points going forward, index 3 turns into 1 with direction
                // -1. Going back, -1 turns into 1 with direction 1, so end points are visited once
                // per pass.
                m_TargetPointIdx += direction;
                if (m_TargetPointIdx >= points.Length)
                {
                    direction     = -1;
                    m_TargetPointIdx = points.Length - 2;
                }

                if (m_TargetPointIdx < 0)
                {
                    direction     = 1;
                    m_TargetPointIdx = 1;
                }
                
                p_Enemy.agent.ResetPath();
                
                p_Enemy.currentTargetPosition = GetWorldPoint(m_TargetPointIdx);
                p_Enemy.agent.isStopped       = false;
                p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
                
            }
        }

        // Reset each step, then raised to 0 if the player is visible within attentionDistance and
        // to 1 if also within susDistance.
        p_Enemy.sussMod = -1;
        p_Enemy.DetectBody();

        if (World.instance.playerCharacter != null)
            if (p_Enemy.PositionVisible(World.instance.playerCharacter.transform.position, p_Enemy.attentionDistance))
            {
                p_Enemy.sussMod = 0;
                // Once the player is visible, wolf form within wolfDetectionDistance triggers
                // Attack without the susDistance check.
                if (World.instance.playerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf)
                    if (p_Enemy.PlayerWithinRange(p_Enemy.wolfDetectionDistance))
                    {
                            
                        p_Enemy.currentState = EnemyBase.e_State.Attack;
                    }
                if (p_Enemy.PlayerWithinRange(p_Enemy.susDistance))
                {
                    p_Enemy.sussMod = 1;

                    // Checked only inside susDistance, so aggroDistance has effect only up to
                    // susDistance.
                    if (p_Enemy.PlayerWithinRange(p_Enemy.aggroDistance))
                    {
                        p_Enemy.currentState = EnemyBase.e_State.Attack;
                    }
                }
            }
        yield return new WaitForFixedUpdate();
    }

    private int FindClosestPointIdxOnPatrol(Vector3 p_Position)
    {
        // Squared-distance start value, so a point farther than about 1000 units is never picked.
        var t_ClosestDistanceSquared = 999999.9f;
        var t_ClosestPointIdx        = -1;

        for (var i = 0; i < points.Length; i++)
        {
            var t_Distance = (p_Position - GetWorldPoint(i)).sqrMagnitude;
            if (t_Distance < t_ClosestDistanceSquared)
            {
                t_ClosestDistanceSquared = t_Distance;
                t_ClosestPointIdx        = i;
            }
        }

        return t_ClosestPointIdx;
    }

    private Vector3 GetWorldPoint(int p_Idx)
    {
        return m_StartPoint + points[p_Idx];
    }
}
