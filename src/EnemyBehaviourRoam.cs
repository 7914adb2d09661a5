/*
 * Makes an enemy wander. Whenever it has no target, it picks a random point up to
 * maxSingleStepRoamDistance away on the ground plane, clamps it to the world and walks there,
 * clearing the target once within 2 units so a new one is chosen. Each physics step it also runs
 * body detection and switches to Attack if the player is in wolf form and visible within
 * wolfDetectionDistance.
 */
using System.Collections;
using UnityEngine;

public class EnemyBehaviourRoam : EnemyBehaviourBase
{
    public float    maxSingleStepRoamDistance    = 10;

    private void OnDrawGizmos()
    {
        Utility.Gizmo.DrawCircle(transform.position, maxSingleStepRoamDistance, Color.yellow);
    }

    public override IEnumerator InvokeBehaviour(EnemyBase.e_State p_State, EnemyBase p_Enemy)
    {
        p_Enemy.sussMod = -1;

        while (p_Enemy.currentState == p_State)
        {
            yield return Update_RoamState(p_Enemy);
        }
    }

    protected virtual IEnumerator Update_RoamState(EnemyBase p_Enemy)
    {
        if (!p_Enemy.currentTargetPosition.HasValue)
        {
            var t_Direction = Random.onUnitSphere;
            // Flattening a unit-sphere direction shortens it, so steps range from near 0 up to the
            // maximum rather than always the full distance.
            t_Direction.y = 0;
            t_Direction *= maxSingleStepRoamDistance;

            p_Enemy.currentTargetPosition = World.instance.ClampToWorld(transform.position + t_Direction);
            p_Enemy.agent.isStopped       = false;
            p_Enemy.agent.SetDestination(p_Enemy.currentTargetPosition.Value);
        }

        p_Enemy.UpdateCurrentViewViaNavmesh();

        // pathPending is checked first because remainingDistance is not meaningful until the path
        // is computed.
        if (!p_Enemy.agent.pathPending && p_Enemy.agent.remainingDistance < 2)
        {
            p_Enemy.agent.isStopped = true;
            p_Enemy.currentTargetPosition = null;
        }

        p_Enemy.DetectBody();

        if (World.instance.playerCharacter != null)
        {
            if (World.instance.playerCharacter.currentWereWolfState == PlayerCharacterBase.e_WereWolfState.Wolf)
            {
                if (p_Enemy.PositionVisible(World.instance.playerCharacter.transform.position, p_Enemy.wolfDetectionDistance))
                {
                    p_Enemy.currentState = EnemyBase.e_State.Attack;
                }
            }
        }

        yield return new WaitForFixedUpdate();
    }
}
