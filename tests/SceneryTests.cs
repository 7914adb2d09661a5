/*
 * Checks the scenery systems in the running game scene: clouds, mountains and wind behind the
 * player, foliage tint and bending, randomized character looks, animation triggers, fire
 * orientation, sprite facing and the lines drawn by editor gizmos. Tests find components through
 * Unity's object lookups and read private fields through TestGame's reflection helper Private.
 * Gizmo lines come back from EngineHost.DrawGizmos grouped by the game object that drew them, and
 * local helpers match them by endpoints or by their distance from the drawer, within the same 0.01
 * tolerance that Near applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using Xunit;

using static TestGame;

using Object = UnityEngine.Object;

/// <summary>
/// Jobs 13 to 16: sky and backdrop, foliage, character looks and the editor gizmos.
/// </summary>
public class SceneryTests
{
    /// <summary>
    /// Absolute tolerance of 0.01: 9.995 and 10 count as equal, 9.98 and 10 do not.
    /// </summary>
    private static bool Near(float p_A, float p_B)
    {
        return Math.Abs(p_A - p_B) < 0.01f;
    }

    [Fact]
    public void CloudsSpawnAheadByDistanceAndGoBehindWhileMountainsTileAndWindFades()
    {
        Load();
        Run(0.1f);
        var t_First = Object.FindObjectsOfType<Cloud>();
        // Under the fixed seed the first spawn is exactly seven clouds, each with one visual
        // switched on and a uniform scale from 1 to 3.
        Assert.Equal(7, t_First.Length);
        foreach (var t_Cloud in t_First)
        {
            Assert.Single(t_Cloud.possibleClouds, p_Visual => p_Visual.activeSelf);
            Vector3 t_Scale = t_Cloud.transform.localScale;
            Assert.True(t_Scale.x >= 1 && t_Scale.x <= 3 && t_Scale.x == t_Scale.y && t_Scale.y == t_Scale.z);
        }

        // Over one second a cloud may drift at most about three units either way.
        float t_Drift = t_First[0].transform.position.x;
        Run(1);
        Assert.InRange(t_First[0].transform.position.x - t_Drift, -3.01f, 3.01f);

        // Ten seconds of sprinting right, sampling the wind once per second; the set keeps only
        // distinct strengths, so more than three entries shows the wind keeps changing.
        var t_Wind = new HashSet<float>();
        for (var i = 0; i < 10; i++)
        {
            Run(1, KeyCode.D, KeyCode.LeftShift);
            t_Wind.Add(Weather.windStrength);
        }

        Transform t_Sky   = Find<CloudSpawner>().transform;
        var       t_Now   = Object.FindObjectsOfType<Cloud>();
        Assert.True(t_Sky.position.x > 70);
        // The cloud count now, minus the first clouds that still exist, is the number spawned
        // since, which must be at least three.
        Assert.True(t_Now.Length - t_First.Count(p_Cloud => p_Cloud != null) >= 3);
        // Some first clouds must be gone, and every cloud left lies no more than 100.1 behind the
        // spawner while some are already past x 150.
        Assert.Contains(t_First, p_Cloud => p_Cloud == null);
        Assert.All(t_Now, p_Cloud => Assert.True(p_Cloud.transform.position.x > t_Sky.position.x - 100.1f));
        Assert.Contains(t_Now, p_Cloud => p_Cloud.transform.position.x > 150);

        var     t_Mountains = Find<MountainController>();
        Vector3 t_Parent    = t_Mountains.transform.parent.position;
        // The first mountain sits zero to two widths behind its parent, and each next one exactly
        // one width further along.
        Assert.InRange(t_Parent.x - t_Mountains.mountains[0].position.x, 0, t_Mountains.width * 2);
        for (var i = 1; i < t_Mountains.mountains.Length; i++)
        {
            Assert.True(Near(t_Mountains.width, t_Mountains.mountains[i].position.x - t_Mountains.mountains[i - 1].position.x));
        }

        // After the parent's x scaled by speed is taken off, the first mountain must land on a
        // whole multiple of width: width 10, speed 0.5, parent at 80 and mountain at 60 give (60 -
        // 40) / 10 = 2 slots.
        float t_Slots = (t_Mountains.mountains[0].position.x - t_Parent.x * t_Mountains.speed) / t_Mountains.width;
        Assert.True(Near(t_Slots, (float)Math.Round(t_Slots)));
        Assert.True(t_Wind.Count > 3);
        Assert.All(t_Wind, p_Strength => Assert.InRange(p_Strength, 0, 1));
    }

    [Fact]
    public void FoliageIsTintedAndScaledSwaysInWindAndBendsAwayFromThePlayer()
    {
        Load();
        Run(0.1f);
        foreach (var t_Tree in Object.FindObjectsOfType<TreeScript>())
        {
            Color   t_Color = t_Tree.sprite.color;
            Vector3 t_Scale = t_Tree.transform.localScale;
            Assert.True(t_Color.r >= 0.2f && t_Color.r <= 0.4f && t_Color.g >= 0.4f && t_Color.g <= 0.8f && t_Color.b >= 0.1f && t_Color.b <= 0.3f && t_Color.a == 1);
            Assert.True(t_Scale.x >= 0.8f && t_Scale.x <= 1.2f && t_Scale.y >= 0.8f && t_Scale.y <= 1.5f);
        }

        // The bush at exactly x 0 lies within reach of 0.6 seconds of walking right, while the
        // highest-x bush does not.
        var t_Bushes = Object.FindObjectsOfType<BushPhysics>().OrderBy(p_Bush => p_Bush.transform.position.x).ToArray();
        var t_Near   = t_Bushes.Single(p_Bush => p_Bush.transform.position.x == 0);
        var t_Far    = t_Bushes.Last();
        var t_Leaf   = Object.FindObjectsOfType<TreePhysics>()[0].leafBones[0];
        // The far bush's bone and a tree leaf change while the player is elsewhere, which shows
        // that wind sway runs on its own.
        Quaternion t_Swayed = t_Far.movedBones[0].localRotation;
        Vector3    t_Leafed = t_Leaf.localPosition;

        Run(0.6f, KeyCode.D);
        // m_SideAngle is private and read by reflection; walking past bends the near bush below
        // -10 degrees while the far one stays at exactly 0.
        float t_Bent = (float)Private(t_Near, "m_SideAngle");
        Assert.True(t_Bent < -10);
        Assert.Equal(0f, (float)Private(t_Far, "m_SideAngle"));
        Assert.NotEqual(t_Swayed, t_Far.movedBones[0].localRotation);
        Assert.NotEqual(t_Leafed, t_Leaf.localPosition);
        // The leaf may move, but by no more than 0.15 from its parent's origin.
        Assert.True(t_Leaf.localPosition.magnitude <= 0.15f);

        Run(1);
        // After a second standing still the angle eases back toward zero without reaching it: a
        // bend of -20 must now lie between -10 and 0.
        float t_Eased = (float)Private(t_Near, "m_SideAngle");
        Assert.True(t_Eased < 0 && t_Eased > t_Bent * 0.5f);
    }

    [Fact]
    public void CharactersWearOneVariantPerSetFaceTheirMovementAndFireTheirTriggers()
    {
        EnemyBase        t_Villager = null;
        AnimationTrigger t_Trigger  = null;
        var              t_Fired    = new List<string>();
        Load(() =>
        {
            t_Villager = Enemy("Villager", new Vector3(40, 0, 0));
            // The trigger is built in the Load callback and has one inspector-style listener on
            // its UnityEvent.
            t_Trigger  = new GameObject("Trigger").AddComponent<AnimationTrigger>();
            t_Trigger.triggerGameEvent = new UnityEvent();
            t_Trigger.triggerGameEvent.AddListener(() => t_Fired.Add("inspector"));
        });
        Run(0.1f);
        var t_Looks  = t_Villager.GetComponentInChildren<RandomizeCharacter>();
        var t_Shirts = new HashSet<string>();
        // Twenty looks are checked, each redrawn by switching the object off and on; in each
        // randomizable set at most one object shows, and none only when one of the set's
        // collections is empty, which makes nothing one of the choices.
        for (var i = 0; i < 20; i++)
        {
            foreach (var t_Set in t_Looks.randomizables)
            {
                var t_Shown = t_Set.collection.SelectMany(p_Collection => p_Collection.objects).Where(p_Object => p_Object.activeSelf).ToArray();
                Assert.True(t_Shown.Length <= 1);
                Assert.True(t_Shown.Length == 1 || t_Set.collection.Any(p_Collection => p_Collection.objects.Length == 0));
                t_Shirts.UnionWith(t_Set.name == "Shirt" ? t_Shown.Select(p_Object => p_Object.name) : new string[0]);
            }

            t_Looks.gameObject.SetActive(false);
            t_Looks.gameObject.SetActive(true);
        }

        // Under seed 7 the rolls must show exactly two different shirts.
        Assert.Equal(2, t_Shirts.Count);

        // The code delegate fires before the UnityEvent listeners.
        t_Trigger.trigger = () => t_Fired.Add("code");
        t_Trigger.Trigger();
        Assert.Equal(new[] { "code", "inspector" }, t_Fired);

        var t_Fire = Object.FindObjectsOfType<FireController>()[0];
        // The parent is tilted off-axis; after one step the fire's forward axis must point
        // straight up again.
        t_Fire.transform.parent.rotation = Quaternion.Euler(0, 90, 30);
        Run(0.02f);
        Assert.True(((t_Fire.transform.rotation * Vector3.forward) - Vector3.up).magnitude < 0.001f);

        // Walking left mirrors the human sprite with a negative x scale and sets the animator's
        // Speed to moveVelocity; walking right flips it back.
        Run(0.5f, KeyCode.A);
        Assert.True(player.humanAnimator.transform.localScale.x < 0);
        Assert.Equal(player.moveVelocity, player.humanAnimator.animator.GetFloat("Speed"), 3);
        Run(0.5f, KeyCode.D);
        Assert.True(player.humanAnimator.transform.localScale.x > 0);
    }

    [Fact]
    public void GizmosDrawGuardArrowsRoamCirclePatrolRoutesRangesVisionAndColliderSphere()
    {
        var t_Patrols = new List<EnemyBehaviourPatrol>();
        EnemyBehaviourGuard t_Guard = null;
        EnemyBehaviourRoam  t_Roam  = null;
        Load(() =>
        {
            t_Guard = Scenes.Behave<EnemyBehaviourGuard>(Enemy("Guard", new Vector3(60, 0, 0)));
            t_Roam  = Scenes.Behave<EnemyBehaviourRoam>(Enemy("Roamer", new Vector3(150, 0, 0)));
            t_Roam.maxSingleStepRoamDistance = 7;
            foreach (var t_Mode in new[] { EnemyBehaviourPatrol.e_PatrolMode.Loop, EnemyBehaviourPatrol.e_PatrolMode.Mirror })
            {
                // t_Patrols.Count is read before each Add, so the Loop patrol spawns at x 90 and
                // the Mirror patrol at x 120.
                var t_Patrol = Scenes.Behave<EnemyBehaviourPatrol>(Enemy("Patrol", new Vector3(90 + 30 * t_Patrols.Count, 0, 0)));
                t_Patrol.patrolMode = t_Mode;
                t_Patrols.Add(t_Patrol);
            }
        });
        Run(0.04f);
        // Maps each game object to the lines it drew; a circle of n segments starts n lines at its
        // radius, so AtDistance of at least 32 means a circle with at least 32 segments.
        var t_Drawn = EngineHost.DrawGizmos();

        bool Drew(Component p_Drawer, Vector3 p_From, Vector3 p_To) => t_Drawn[p_Drawer.gameObject].Any(p_Line => (p_Line.from - p_From).magnitude < 0.01f && (p_Line.to - p_To).magnitude < 0.01f);
        int AtDistance(Component p_Drawer, float p_Radius) => t_Drawn[p_Drawer.gameObject].Count(p_Line => Near((p_Line.from - p_Drawer.transform.position).magnitude, p_Radius));

        Assert.All(t_Guard.lookDirections, p_Look => Assert.True(Drew(t_Guard, t_Guard.transform.position, t_Guard.transform.position + p_Look)));
        Assert.True(AtDistance(t_Roam, t_Roam.maxSingleStepRoamDistance) >= 32);
        Assert.True(AtDistance(player, 2) >= 24);

        var t_Enemy = t_Guard.GetComponent<EnemyBase>();
        // Each of the six ranges of the guard's EnemyBase needs its own circle.
        foreach (float t_Range in new[] { t_Enemy.shoutDistance, t_Enemy.attentionDistance, t_Enemy.susDistance, t_Enemy.aggroDistance, t_Enemy.bodyDetectionDistance, t_Enemy.bodyObserveDistance })
        {
            Assert.True(AtDistance(t_Enemy, t_Range) >= 32);
        }

        // The cone edge is the view direction turned about the y axis by half the cone and
        // stretched to attentionDistance: a 90 degree cone gives an edge 45 degrees off the view.
        Vector3 t_Cone = t_Enemy.transform.position + Quaternion.Euler(0, t_Enemy.coneOfVision * 0.5f, 0) * t_Enemy.currentViewDirection * t_Enemy.attentionDistance;
        Assert.True(Drew(t_Enemy, t_Enemy.transform.position, t_Cone));

        // Patrol points are offsets from the patrol's spawn position.
        Vector3 Point(int p_Patrol, int p_Point) => new Vector3(90 + 30 * p_Patrol, 0, 0) + t_Patrols[p_Patrol].points[p_Point];
        // Both modes draw the legs 0 to 1 and 1 to 2, and Mirror also draws each leg backwards.
        for (var i = 0; i < 2; i++)
        {
            Assert.True(Drew(t_Patrols[0], Point(0, i), Point(0, i + 1)));
            Assert.True(Drew(t_Patrols[1], Point(1, i), Point(1, i + 1)));
            Assert.True(Drew(t_Patrols[1], Point(1, i + 1), Point(1, i)));
        }

        // Only Loop closes the route from the last point back to the first.
        Assert.True(Drew(t_Patrols[0], Point(0, 2), Point(0, 0)));
        Assert.False(Drew(t_Patrols[1], Point(1, 2), Point(1, 0)));
    }
}
