/*
 * Walks an enemy back to this component's Awake position, then turns it through a list of look
 * directions on a timer. On every physics step it also runs the enemy's body detection and player
 * checks, which can move the enemy to Investigate or Attack and so end the loop. The timer and the
 * look index are stored on this component, not on the enemy.
 */
using System.Collections;

using UnityEngine;

using Utility;

public class EnemyBehaviourGuard : EnemyBehaviourBase
{
    public enum e_GuardRotation
    {
        Random,
        Linear,
        Inverse,
    }

    /// <summary>
    /// Captured in Awake and used as the return point each time the behaviour starts.
    /// </summary>
    private Vector3 m_GuardPosition           = Vector3.zero;
    private float   m_GuardLookTimer          = 0.0f;
    public  Vector2 guardLookTimeRange        = new Vector2(3, 4);
    public  Vector3[] lookDirections          = new[]{new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(-1, 0, 0), new Vector3(0, 0, -1)};
    public  bool      allowDirectionChangeWhenSeeingPlayer = true;
    public  e_GuardRotation rotationMode;
    /// <summary>
    /// Index of the current look direction; it is randomized on each InvokeBehaviour, so Linear and
    /// Inverse start from a random place.
    /// </summary>
    private int             m_PreviousLookDirIdx;


    void Awake()
    {
        m_GuardPosition = transform.position;
    }

    private void OnDrawGizmos()
    {
        foreach (var t_LookDir in lookDirections)
        {
            Gizmo.Draw2DArrow(transform.position, Quaternion.LookRotation(t_LookDir, Vector3.up), 1, Color.yellow);
        }
    }

    public override IEnumerator InvokeBehaviour(EnemyBase.e_State p_State, EnemyBase p_Enemy)
    {
        // Entering the behaviour drains suspicion and sends the enemy back to the guard spot.
        p_Enemy.sussMod = -1;

        p_Enemy.currentTargetPosition = m_GuardPosition;
        
        p_Enemy.agent.isStopped       = false;
        p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
        m_PreviousLookDirIdx = Random.Range(0, lookDirections.Length);
        
        while (p_Enemy.currentState == p_State)
        {
            yield return Update_GuardState(p_Enemy);
        }
    }

    protected virtual IEnumerator Update_GuardState(EnemyBase p_Enemy)
    {
        // While travelling (path pending or more than 1 unit left), the enemy faces its velocity
        // and the destination is set again if the path is stale.
        if (p_Enemy.agent.pathPending || p_Enemy.agent.remainingDistance > 1.0f)
        {
            p_Enemy.UpdateCurrentViewViaNavmesh();
            if (p_Enemy.agent.isPathStale)
            {
                p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
            }
        }
        else
        {
            // The timer starts at 0, so the first look change after arriving happens at once.
            m_GuardLookTimer -= Time.fixedDeltaTime;
            if (m_GuardLookTimer < 0)
            {
                m_GuardLookTimer = 0;
                // sussMod here holds the previous step's player check; when changes are not
                // allowed while the player is seen, the timer stays at 0 and the turn happens as
                // soon as the player is lost.
                if (allowDirectionChangeWhenSeeingPlayer || p_Enemy.sussMod < 0)
                {
                    m_GuardLookTimer = Random.Range(guardLookTimeRange.x, guardLookTimeRange.y);
                    // With one direction or none, the facing is left as it is.
                    if (lookDirections.Length > 1)
	                {
                        switch (rotationMode)
                        {
                            case e_GuardRotation.Linear:
                                // Linear steps forward and wraps 3→0 with four directions; Inverse
                                // steps back and wraps 0→3.
                                m_PreviousLookDirIdx++;
                                if (m_PreviousLookDirIdx >= lookDirections.Length)
                                {
                                    m_PreviousLookDirIdx = 0;
                                }

                                p_Enemy.currentViewDirection = lookDirections[m_PreviousLookDirIdx];
	                            break;
                            case e_GuardRotation.Inverse:
                                m_PreviousLookDirIdx--;
                                if (m_PreviousLookDirIdx < 0)
                                {
                                    m_PreviousLookDirIdx = lookDirections.Length - 1;
                                }

                                p_Enemy.currentViewDirection = lookDirections[m_PreviousLookDirIdx];
	                            break;
                            default:
                            {
                                //Ensure we don't get same direction.
                                var t_NextLookDirIdx = Random.Range(0, lookDirections.Length - 1);
                                // Random mode draws from Length-1 indices and shifts any draw at
                                // or above the previous index up by one, so a direction never
                                // repeats: with 4 directions and previous index 2, draws 0, 1, 2
                                // give 0, 1, 3.
                                if (t_NextLookDirIdx >= m_PreviousLookDirIdx)
                                {
                                    t_NextLookDirIdx++;
                                }

                                m_PreviousLookDirIdx = t_NextLookDirIdx;
                                p_Enemy.currentViewDirection = lookDirections[t_NextLookDirIdx];
                            }
	                            break;
                        }
	                }
                }
            }
        }

        // Reset on every step, then raised again by the player check below.
        p_Enemy.sussMod = -1;

        // DetectBody may switch the enemy to Investigate; the player check can still override that
        // with Attack in the same step.
        p_Enemy.DetectBody();

        if (World.instance.playerCharacter != null && p_Enemy.PositionVisible(World.instance.playerCharacter.transform.position, p_Enemy.attentionDistance))
        {
            p_Enemy.sussMod = 0;

            if (World.instance.playerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf && p_Enemy.PlayerWithinRange(p_Enemy.wolfDetectionDistance))
            {
                p_Enemy.currentState = EnemyBase.e_State.Attack;
            }

            if (p_Enemy.PlayerWithinRange(p_Enemy.susDistance))
            {
                p_Enemy.sussMod = 1;
                if (p_Enemy.PlayerWithinRange(p_Enemy.aggroDistance))
                {
                    p_Enemy.currentState = EnemyBase.e_State.Attack;
                }
            }
        }

        yield return new WaitForFixedUpdate();
    }
}
