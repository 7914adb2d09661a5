/*
 * Drives enemy AI through whole scenes. Each test builds its enemies inside Load, advances game
 * time with Run, RunUntil or single EngineHost.Step calls, then asserts on enemy state, suspicion,
 * target positions, agent speed and the sound lines gathered in output. The player, world and
 * output come from TestGame. Tests change the player's position or were-wolf state between runs to
 * take the player out of an enemy's view, bring it back, or make it a wolf. Tests that sample
 * every fixed step record a value only when it changes, so each list they build is the order of
 * turns, patrol targets or roam steps.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.AI;
using Xunit;

using static TestGame;

/// <summary>
/// Jobs 8 to 11: enemy awareness and combat, guard posts, patrols and roamers.
/// </summary>
public class EnemyTests
{
    /// <summary>
    /// Both look directions are the same, so turning between them leaves the guard facing p_Look
    /// the whole time.
    /// </summary>
    private static EnemyBehaviourGuard Guard(Vector3 p_Position, Vector3 p_Look)
    {
        var t_Guard = Scenes.Behave<EnemyBehaviourGuard>(Enemy("Guard", p_Position));
        t_Guard.lookDirections = new[] { p_Look, p_Look };
        return t_Guard;
    }

    [Fact]
    public void SuspicionRisesInSightTurnsToAnEnragedAttackAndTheChaseHitsThePlayer()
    {
        EnemyBase t_Guard = null;
        // Load runs the builder, so the guard is captured by assignment inside the lambda for the
        // test to use.
        Load(() => t_Guard = Guard(new Vector3(12, 0, 0), -Vector3.right).GetComponent<EnemyBase>());
        var t_Face = t_Guard.GetComponentInChildren<FaceSwap>();
        Run(5);
        Assert.Equal(EnemyBase.e_State.Default, t_Guard.currentState);
        // After 5 s in sight the guard is still Default with suspicion between 40 and 50, so
        // suspicion rises gradually rather than jumping straight to an attack.
        Assert.InRange(t_Guard.susAmount, 40, 50);

        Assert.True(RunUntil(() => t_Guard.currentState == EnemyBase.e_State.Attack, 5));
        // Gives the new Attack state 0.1 s to switch the agent to run speed, swap the face and
        // play its sound before they are checked.
        Run(0.1f);
        Assert.Equal(t_Guard.moveVelocity * t_Guard.runModifier, t_Guard.agent.speed);
        Assert.Equal(Vector3.one, t_Face.aggroFaces[0].localScale);
        Assert.Contains("[sound] Guard: scream for help", output.ToString());

        // RunUntil stops at the first drop in health, so the next check sees exactly one hit of
        // t_Guard.damage.
        Assert.True(RunUntil(() => player.currentHealth < player.maxHealth, 6));
        Assert.Equal(player.maxHealth - t_Guard.damage, player.currentHealth);
        Assert.Contains("[sound] Guard: hit", output.ToString());
        Assert.Equal("Attack", t_Guard.GetComponentInChildren<CharacterAnimationController>().animator.lastTrigger);
    }

    [Fact]
    public void AttacksAtOnceWithinAggroDistanceOrWhenAWolfIsSeen()
    {
        EnemyBase t_Near = null;
        EnemyBase t_Far  = null;
        Load(() =>
        {
            t_Near = Guard(new Vector3(8, 0, 0), -Vector3.right).GetComponent<EnemyBase>();
            t_Far  = Guard(new Vector3(-18, 0, 0), Vector3.right).GetComponent<EnemyBase>();
        });
        // The near guard at 8 units attacks within 0.5 s with no suspicion build-up. The far one,
        // 18 units off and facing the origin, stays Default with suspicion still 0.
        Run(0.5f);
        Assert.Equal(EnemyBase.e_State.Attack, t_Near.currentState);
        Assert.Equal(EnemyBase.e_State.Default, t_Far.currentState);
        Assert.Equal(0, t_Far.susAmount);

        // Once the player is a wolf, the same far guard turns to Attack within 0.1 s.
        player.currentWereWolfState = PlayerCharacterBase.e_WereWolfState.Wolf;
        Run(0.1f);
        Assert.Equal(EnemyBase.e_State.Attack, t_Far.currentState);
    }

    [Fact]
    public void LosingSightDrainsIntoSearchAtTheLastSpotSeenThenBackToDefault()
    {
        EnemyBase t_Guard = null;
        Load(() => t_Guard = Guard(new Vector3(12, 0, 0), -Vector3.right).GetComponent<EnemyBase>());
        Run(0.5f);
        // Starting suspicion at 95 shortens the wait for the Attack state to under 1 s.
        t_Guard.susAmount = 95;
        Assert.True(RunUntil(() => t_Guard.currentState == EnemyBase.e_State.Attack, 1));
        Run(0.2f);
        // The player leaves view for 0.2 s and comes back; for the next second the guard must stay
        // in Attack, with suspicion unchanged while the player is seen.
        player.transform.position = new Vector3(-60, 0, 0);
        Run(0.2f);
        player.transform.position = Vector3.zero;
        Run(0.1f);
        var t_SeenAgain = t_Guard.susAmount;
        Run(1);
        Assert.Equal((EnemyBase.e_State.Attack, t_SeenAgain), (t_Guard.currentState, t_Guard.susAmount));
        player.transform.position = new Vector3(-60, 0, 0);

        // With the player gone, the guard turns to Search at the origin, the last spot it saw the
        // player, still at run speed.
        Assert.True(RunUntil(() => t_Guard.currentState == EnemyBase.e_State.Search, 2));
        Assert.Equal(Vector3.zero, t_Guard.currentTargetPosition);
        Assert.Equal(t_Guard.moveVelocity * t_Guard.runModifier, t_Guard.agent.speed);

        // Back in Default, suspicion has drained below 10, the guard stands within 2 units of the
        // searched spot, walks at plain moveVelocity and shows its neutral face.
        Assert.True(RunUntil(() => t_Guard.currentState == EnemyBase.e_State.Default, 8));
        Run(0.1f);
        Assert.True(t_Guard.susAmount < 10);
        Assert.True(t_Guard.transform.position.magnitude < 2);
        Assert.Equal(t_Guard.moveVelocity, t_Guard.agent.speed);
        Assert.Equal(Vector3.one, t_Guard.GetComponentInChildren<FaceSwap>().neutralFaces[0].localScale);
    }

    [Fact]
    public void ASeenBodyIsInvestigatedThenGuardedAndReported()
    {
        EnemyBase t_Observer = null;
        EnemyBase t_Body     = null;
        Load(() =>
        {
            // Observer and Body stand 28 units apart on the x axis, and neither is given a
            // behaviour through Scenes.Behave.
            t_Observer = Enemy("Observer", new Vector3(40, 0, 0));
            t_Body     = Enemy("Body", new Vector3(68, 0, 0));
        });
        Run(0.1f);
        t_Body.OnHit(1, true);

        Assert.True(RunUntil(() => t_Observer.currentState == EnemyBase.e_State.Investigate, 1));
        Assert.Equal(t_Body.transform.position, t_Observer.currentTargetPosition);
        // Investigating is silent: the observer's scream appears only once it reaches Guard near
        // the body.
        Assert.DoesNotContain("[sound] Observer", output.ToString());

        Assert.True(RunUntil(() => t_Observer.currentState == EnemyBase.e_State.Guard, 12));
        Assert.True((t_Observer.transform.position - t_Body.transform.position).magnitude < t_Observer.bodyObserveDistance);
        Assert.Contains("[sound] Observer: scream for help", output.ToString());
        // Guard still holds 2 s later.
        Run(2);
        Assert.Equal(EnemyBase.e_State.Guard, t_Observer.currentState);
    }

    [Fact]
    public void DeathLeavesABodyThatDecaysWithSoundsAndMakesTheGameHarder()
    {
        EnemyBase t_Villager = null;
        Load(() =>
        {
            t_Villager                   = Enemy("Villager", new Vector3(30, 0, 0));
            t_Villager.decompositionTime = 2;
        });
        Run(0.1f);
        // OnHit returns true here because the hit kills the villager.
        Assert.True(t_Villager.OnHit(1, true));

        Assert.True(RunUntil(() => world.bodies.Contains(t_Villager), 0.1f));
        Assert.Contains("[sound] Villager: death cry", output.ToString());
        Assert.Contains("[sound] Villager: scream for help", output.ToString());
        Assert.Equal("Death", t_Villager.GetComponentInChildren<CharacterAnimationController>().animator.lastTrigger);
        Assert.False(t_Villager.agent.enabled);
        Assert.NotNull(t_Villager.GetComponent<NavMeshObstacle>());
        // Private reads the world's private kill modifier, which must equal 1 plus one
        // difficultyModifierPerKill after a single kill.
        Assert.Equal(1 + world.difficultyModifierPerKill, (float)Private(world, "difficultyKillModified"));

        Run(1);
        // About 1 s into the 2 s decomposition, the body's y scale must be near half, between 0.45
        // and 0.55.
        Assert.InRange(t_Villager.transform.localScale.y, 0.45f, 0.55f);
        // The comparison uses the engine Object ==, which counts a destroyed object as null even
        // though the reference is still set.
        Assert.True(RunUntil(() => t_Villager == null, 1.1f));
        Assert.Empty(world.bodies);
        Assert.Empty(world.enemies);
    }

    [Fact]
    public void RequestHelpActsByReason()
    {
        var t_E = new Dictionary<string, EnemyBase>();
        Load(() =>
        {
            // All stand on the x axis except C, which sits at z = 3; Far (x 40) and Near (x 5)
            // serve as the requesters.
            foreach (var (t_Name, t_X, t_Z) in new[] { ("A", 30, 0), ("B", 10, 0), ("C", 12, 3), ("D", 15, 0), ("E", 35, 0), ("Far", 40, 0), ("Near", 5, 0) })
            {
                t_E[t_Name] = Enemy(t_Name, new Vector3(t_X, 0, t_Z));
            }
        });
        Run(0.1f);
        var t_Far  = t_E["Far"].transform.position;
        var t_Near = t_E["Near"].transform.position;

        // A at 30 hears an AttackHuman request from Far at 40. It searches Far's position with
        // suspicion set to susAggroGainAmount and faces +x, the exact direction to Far, which the
        // exact Vector3 Equals needs.
        t_E["A"].RequestHelp(t_E["Far"], EnemyBase.e_RequestType.AttackHuman, 7);
        Assert.Equal((EnemyBase.e_State.Search, t_Far, t_E["A"].susAggroGainAmount), (t_E["A"].currentState, t_E["A"].currentTargetPosition.Value, t_E["A"].susAmount));
        Assert.Equal(Vector3.right, t_E["A"].currentViewDirection);

        t_E["B"].RequestHelp(t_E["Near"], EnemyBase.e_RequestType.AttackWolf, 7);
        Assert.Equal(EnemyBase.e_State.Attack, t_E["B"].currentState);
        // Once B attacks Near, a Death request from Far leaves it attacking, with its target still
        // at Near.
        t_E["B"].RequestHelp(t_E["Far"], EnemyBase.e_RequestType.Death, 7);
        Assert.Equal((EnemyBase.e_State.Attack, t_Near), (t_E["B"].currentState, t_E["B"].currentTargetPosition.Value));

        // A Death request sends C to search Far's spot with suspicion 0, facing the normalized
        // offset (28, 0, -3) toward Far.
        t_E["C"].RequestHelp(t_E["Far"], EnemyBase.e_RequestType.Death, 7);
        Assert.Equal((EnemyBase.e_State.Search, t_Far, 0f), (t_E["C"].currentState, t_E["C"].currentTargetPosition.Value, t_E["C"].susAmount));
        Assert.Equal((t_Far - t_E["C"].transform.position).normalized, t_E["C"].currentViewDirection);

        // After FoundBody, D, 25 units from Far and facing away from it, ends with
        // susAggroLossAmount, while E, 5 units from Far, ends with 0.
        t_E["D"].currentViewDirection = -Vector3.right;
        t_E["D"].RequestHelp(t_E["Far"], EnemyBase.e_RequestType.FoundBody, 7);
        Assert.Equal((EnemyBase.e_State.Search, t_Far, t_E["D"].susAggroLossAmount), (t_E["D"].currentState, t_E["D"].currentTargetPosition.Value, t_E["D"].susAmount));
        t_E["E"].RequestHelp(t_E["Far"], EnemyBase.e_RequestType.FoundBody, 7);
        Assert.Equal((EnemyBase.e_State.Search, 0f), (t_E["E"].currentState, t_E["E"].susAmount));
    }

    [Fact]
    public void GuardsTurnThroughLookDirectionsByModeAndWalkBackToThePost()
    {
        var t_Guards = new List<EnemyBehaviourGuard>();
        Load(() =>
        {
            foreach (var t_Mode in new[] { EnemyBehaviourGuard.e_GuardRotation.Linear, EnemyBehaviourGuard.e_GuardRotation.Inverse, EnemyBehaviourGuard.e_GuardRotation.Random })
            {
                // The three guards stand 30 units apart at x 60, 90 and 120, and a 0.1 to 0.1 look
                // time range fixes every look at 0.1 s.
                var t_Guard = Scenes.Behave<EnemyBehaviourGuard>(Enemy("Guard", new Vector3(60 + 30 * t_Guards.Count, 0, 0)));
                t_Guard.rotationMode       = t_Mode;
                t_Guard.guardLookTimeRange = new Vector2(0.1f, 0.1f);
                t_Guards.Add(t_Guard);
            }
        });
        // One list of look indices per guard, grown only when the index changes.
        var t_Turns = t_Guards.Select(p_Guard => new List<int>()).ToArray();
        // 150 fixed steps of 0.02 s make 3 s of game time, room for about 30 looks of 0.1 s.
        for (var t_Step = 0; t_Step < 150; t_Step++)
        {
            EngineHost.Step();
            for (var i = 0; i < t_Guards.Count; i++)
            {
                // IndexOf compares with exact Vector3 Equals, so a step whose view matches no look
                // direction exactly gives -1 and is skipped.
                int t_Index = System.Array.IndexOf(t_Guards[i].lookDirections, t_Guards[i].GetComponent<EnemyBase>().currentViewDirection);
                if (t_Index >= 0 && (t_Turns[i].Count == 0 || t_Turns[i].Last() != t_Index))
                {
                    t_Turns[i].Add(t_Index);
                }
            }
        }

        Assert.True(t_Turns[0].Count > 20);
        // The asserts expect four look directions: Linear steps the index up by one and Inverse
        // down by one, both wrapping at 4.
        Assert.All(t_Turns[0].Zip(t_Turns[0].Skip(1)), p_Turn => Assert.Equal((p_Turn.First + 1) % 4, p_Turn.Second));
        Assert.All(t_Turns[1].Zip(t_Turns[1].Skip(1)), p_Turn => Assert.Equal((p_Turn.First + 3) % 4, p_Turn.Second));
        // Random must turn as often as Linear and reach all four directions.
        Assert.Equal(t_Turns[0].Count, t_Turns[2].Count);
        Assert.Equal(4, t_Turns[2].Distinct().Count());

        var t_Post = t_Guards[0].transform.position;
        // Moved 6 units off its post, the first guard must walk back to within 1 unit in 3 s.
        t_Guards[0].transform.position = t_Post + new Vector3(6, 0, 0);
        Run(3);
        Assert.True((t_Guards[0].transform.position - t_Post).magnitude <= 1);
    }

    [Fact]
    public void PatrolsWalkTheirPointsInLoopOrMirrorOrderFromTheNearest()
    {
        var t_Patrols = new List<EnemyBehaviourPatrol>();
        Load(() =>
        {
            foreach (var t_Mode in new[] { EnemyBehaviourPatrol.e_PatrolMode.Loop, EnemyBehaviourPatrol.e_PatrolMode.Mirror })
            {
                var t_Patrol = Scenes.Behave<EnemyBehaviourPatrol>(Enemy("Patrol", new Vector3(60 + 40 * t_Patrols.Count, 0, 0)));
                t_Patrol.patrolMode = t_Mode;
                // Points are offsets from each patrol's start. From the start, (2, 0, 0) at index
                // 1 is nearest at 2 units, against 10 for index 0 and about 8.2 for index 2.
                t_Patrol.points     = new[] { new Vector3(10, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 8) };
                t_Patrols.Add(t_Patrol);
            }
        });
        var t_Targets = new[] { new List<Vector3>(), new List<Vector3>() };
        for (var t_Step = 0; t_Step < 800; t_Step++)
        {
            EngineHost.Step();
            for (var i = 0; i < 2; i++)
            {
                var t_Target = t_Patrols[i].GetComponent<EnemyBase>().currentTargetPosition;
                if (t_Target.HasValue && (t_Targets[i].Count == 0 || t_Targets[i].Last() != t_Target.Value))
                {
                    t_Targets[i].Add(t_Target.Value);
                }
            }
        }

        // The expected targets add the spawn position to each point, so the patrol must treat its
        // points as relative to where it starts.
        Vector3 Point(int p_Patrol, int p_Point) => new Vector3(60 + 40 * p_Patrol, 0, 0) + t_Patrols[p_Patrol].points[p_Point];
        // Both begin at index 1; Loop then runs 2, 0, 1, 2, while Mirror turns back at the ends:
        // 2, 1, 0, 1.
        Assert.Equal(new[] { Point(0, 1), Point(0, 2), Point(0, 0), Point(0, 1), Point(0, 2) }, t_Targets[0].Take(5));
        Assert.Equal(new[] { Point(1, 1), Point(1, 2), Point(1, 1), Point(1, 0), Point(1, 1) }, t_Targets[1].Take(5));
    }

    [Fact]
    public void PatrolCanHaltWhileThePlayerIsSeen()
    {
        EnemyBase t_Patrol = null;
        Load(() =>
        {
            var t_Behaviour = Scenes.Behave<EnemyBehaviourPatrol>(Enemy("Patrol", new Vector3(18, 0, 0)));
            t_Behaviour.points                        = new[] { new Vector3(-2, 0, 0), new Vector3(2, 0, 0) };
            t_Behaviour.allowMovementWhenSeeingPlayer = false;
            t_Patrol                                  = t_Behaviour.GetComponent<EnemyBase>();
        });
        Run(1);
        float t_Halted = t_Patrol.transform.position.x;
        Run(1);
        // Exact equality holds because the stub agent's Move does not shift a stopped agent that
        // has no velocity set.
        Assert.Equal(t_Halted, t_Patrol.transform.position.x);
        Assert.True(t_Patrol.agent.isStopped);

        // With the player far off, the patrol walks again and its state is Default.
        player.transform.position = new Vector3(-40, 0, 0);
        Run(1);
        Assert.NotEqual(t_Halted, t_Patrol.transform.position.x);
        Assert.Equal(EnemyBase.e_State.Default, t_Patrol.currentState);
    }

    [Fact]
    public void RoamersWanderInRandomStepsWithinTheWorldAndAttackAWolfTheySee()
    {
        EnemyBase t_Roamer  = null;
        EnemyBase t_Watcher = null;
        Load(() =>
        {
            // Starting at z = 9 puts the roamer 1 unit inside the z limit of 10 that the assert
            // checks, so steps of up to 8 must be kept within bounds.
            t_Roamer = Enemy("Roamer", new Vector3(60, 0, 9));
            Scenes.Behave<EnemyBehaviourRoam>(t_Roamer).maxSingleStepRoamDistance = 8;
            t_Watcher = Enemy("Watcher", new Vector3(10, 0, 0));
            // A maximum step of 0 gives the watcher no distance to roam; it faces the origin along
            // -x.
            Scenes.Behave<EnemyBehaviourRoam>(t_Watcher).maxSingleStepRoamDistance = 0;
            t_Watcher.currentViewDirection = -Vector3.right;
        });
        var t_Steps = new List<(Vector3 from, Vector3 to)>();
        for (var t_Step = 0; t_Step < 600; t_Step++)
        {
            // From is read before the step in which the new target appears.
            Vector3 t_From = t_Roamer.transform.position;
            EngineHost.Step();
            if (t_Roamer.currentTargetPosition.HasValue && (t_Steps.Count == 0 || t_Steps.Last().to != t_Roamer.currentTargetPosition.Value))
            {
                t_Steps.Add((t_From, t_Roamer.currentTargetPosition.Value));
            }
        }

        Assert.True(t_Steps.Count >= 3);
        // Each step may be at most 8.1 long, 0.1 over the maximum, and must end with z between -10
        // and 10.
        Assert.All(t_Steps, p_Step => Assert.True((p_Step.to - p_Step.from).magnitude <= 8.1f && System.Math.Abs(p_Step.to.z) <= 10));
        // The watcher sees the human player for 12 s without leaving Default, then attacks within
        // 0.1 s of the wolf form.
        Assert.Equal(EnemyBase.e_State.Default, t_Watcher.currentState);

        player.currentWereWolfState = PlayerCharacterBase.e_WereWolfState.Wolf;
        Run(0.1f);
        Assert.Equal(EnemyBase.e_State.Attack, t_Watcher.currentState);
    }
}
