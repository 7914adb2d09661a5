/*
 * Drives the game scene through TestGame's Load, Run and RunUntil: keys are held for a span of
 * fixed steps, then the test asserts on the player, the day-night cycle and the HUD. Every test
 * here calls Load, which reseeds Random with the same value, so timings and random picks repeat
 * from run to run. RunUntil returns whether its condition came true within the limit, so asserting
 * on it checks both that an event happens and that it happens soon enough.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

using static TestGame;

/// <summary>
/// Jobs 5, 6, 7 and 12: human movement, day and night, the wolf's hunt and the HUD, and the player's
/// rules beneath them.
/// </summary>
public class PlayerTests
{
    [Fact]
    public void HumanWalksWithWasdAndSprintsAtRunModifierWhileDrainingStamina()
    {
        Load();
        // Holding W and A together must give the normalized diagonal at moveVelocity, not a faster
        // unnormalized sum, and both position checks confirm the agent really travelled that way
        // in half a second.
        Run(0.5f, KeyCode.W, KeyCode.A);
        Assert.Equal(new Vector3(-1, 0, 1).normalized * player.moveVelocity, player.agent.velocity);
        Assert.True(player.transform.position.x < -1.2f && player.transform.position.z > 1.2f);

        // Sprinting multiplies the same diagonal speed by runModifier, and half a second of it
        // costs half a stamina point, matched to one decimal.
        Run(0.5f, KeyCode.S, KeyCode.D, KeyCode.LeftShift);
        Assert.Equal(new Vector3(1, 0, -1).normalized * player.moveVelocity * player.runModifier, player.agent.velocity);
        Assert.Equal(player.maxStaminaValue - 0.5f, player.currentStamina, 1);
    }

    [Fact]
    public void StaminaComesBackOnePointPerTenSecondsUpToItsMaximumAndSprintStopsBelowZero()
    {
        Load();
        // A 1.5 second sprint leaves stamina about 1.5 below maximum; 9.9 idle seconds then bring
        // nothing back and 0.2 more bring one whole point, so regeneration comes in whole points
        // once ten seconds have passed.
        Run(1.5f, KeyCode.LeftShift);
        float t_Drained = player.currentStamina;
        Run(9.9f);
        Assert.Equal(t_Drained, player.currentStamina);
        Run(0.2f);
        Assert.Equal(t_Drained + 1, player.currentStamina, 3);
        // From about half a point short, one more point would overshoot, so this checks the value
        // is capped at exactly maxStaminaValue.
        Run(10);
        Assert.Equal(player.maxStaminaValue, player.currentStamina);

        // Just below zero, holding shift must not sprint: the speed stays plain moveVelocity and
        // stamina is not drained further.
        player.currentStamina = -0.01f;
        Run(1, KeyCode.D, KeyCode.LeftShift);
        Assert.False(player.IsSprinting());
        Assert.Equal(-0.01f, player.currentStamina);
        Assert.Equal(player.moveVelocity, player.agent.velocity.magnitude, 3);
    }

    [Fact]
    public void NightfallTurnsThePlayerWolfAndDaybreakTurnsItBack()
    {
        // The durations are set inside the Load callback, which runs while the scene is built and
        // before any step, so the first night falls within 1.1 seconds.
        Load(() =>
        {
            Find<DayNightCycle>().dayDuration   = 1;
            Find<DayNightCycle>().nightDuration = 1;
        });
        var t_Cycle = Find<DayNightCycle>();
        var t_Face  = player.humanAnimator.GetComponent<FaceSwap>();
        Assert.True(RunUntil(() => t_Cycle.m_Night, 1.1f));
        // On the step night begins the player is still Transitioning and only the aggro face is
        // shown; the switch to the wolf lands within the next 0.1 seconds.
        Assert.Equal(PlayerCharacterBase.e_State.Transitioning, player.currentState);
        Assert.Equal(Vector3.one, t_Face.aggroFaces[0].localScale);
        Assert.Equal(Vector3.zero, t_Face.neutralFaces[0].localScale);

        Run(0.1f);
        Assert.Equal(PlayerCharacterBase.e_WereWolfState.Wolf, player.currentWereWolfState);
        Assert.Same(player.wolfBehaviour, player.currentBehaviour);
        Assert.False(player.humanAnimator.gameObject.activeSelf);
        Assert.True(player.wolfAnimator.gameObject.activeSelf);
        // At night the sun colour comes from the second half of the gradient: progress 0.4 samples
        // it at 0.7.
        Assert.Equal(t_Cycle.GetComponent<SunColor>().gradient.Evaluate(0.5f + t_Cycle.progress * 0.5f), t_Cycle.GetComponent<Light2D>().color);

        Assert.True(RunUntil(() => !t_Cycle.m_Night, 1));
        Assert.Equal(Vector3.one, t_Face.neutralFaces[0].localScale);
        Run(0.1f);
        Assert.Equal(PlayerCharacterBase.e_WereWolfState.Human, player.currentWereWolfState);
        Assert.Same(player.humanBehaviour, player.currentBehaviour);
        Assert.True(player.humanAnimator.gameObject.activeSelf);
        Assert.False(player.wolfAnimator.gameObject.activeSelf);
        Assert.Equal(PlayerCharacterBase.e_State.Default, player.currentState);
    }

    [Fact]
    public void WolfKillsTheNearestVillagerThenEatsTheBodyToHeal()
    {
        // Near at x 8 and Far at x 16 lie on one line, so only distance separates them; health 2
        // leaves room for the heal to show.
        EnemyBase t_Near = null;
        EnemyBase t_Far  = null;
        Load(() =>
        {
            t_Near = Enemy("Near", new Vector3(8, 0, 0));
            t_Far  = Enemy("Far", new Vector3(16, 0, 0));
        });
        Run(0.1f);
        player.currentHealth = 2;
        EndDay();
        var t_Line = player.wolfBehaviour.bloodlustController.lineRenderer;

        Assert.True(RunUntil(() => player.currentState == PlayerCharacterBase.e_State.Attacking, 1));
        Run(0.1f);
        Assert.Same(t_Near, player.wolfBehaviour.m_CurrentTargetEnemy);
        Assert.True(t_Line.enabled);
        Assert.Equal(t_Near.transform.position, t_Line.GetPosition(1));
        Assert.Equal(player.transform.position, t_Line.GetPosition(0));

        // A killed villager enters world.bodies before it is eaten; after Healing the body object
        // is destroyed, which Unity's overloaded == reports as null.
        Assert.True(RunUntil(() => world.bodies.Contains(t_Near), 5));
        Assert.Equal("Attack", player.wolfAnimator.animator.lastTrigger);

        Assert.True(RunUntil(() => player.currentState == PlayerCharacterBase.e_State.Healing, 2));
        Assert.True(RunUntil(() => t_Near == null, 5));
        // Eating one body raises health from 2 to 3.
        Assert.Equal(3, player.currentHealth);
        Assert.Equal("Eat", player.wolfAnimator.animator.lastTrigger);
        Assert.Empty(world.bodies);
        Run(0.1f);
        Assert.False(t_Line.enabled);
    }

    [Fact]
    public void InputBendsTheWolfsPath()
    {
        // Each call reloads with the same seed, so the three runs roam alike except for the held
        // key; W must add over one unit of z in a second compared with free roaming, and S must
        // take away over one.
        float RoamWithKeys(params KeyCode[] p_Keys)
        {
            Load();
            EndDay();
            Run(0.5f);
            float t_Z = player.transform.position.z;
            Run(1, p_Keys);
            return player.transform.position.z - t_Z;
        }

        float t_Free = RoamWithKeys();
        Assert.True(RoamWithKeys(KeyCode.W) > t_Free + 1);
        Assert.True(RoamWithKeys(KeyCode.S) < t_Free - 1);
    }

    [Fact]
    public void HudShowsOneRedHeartPerHealthPointStaminaAndScore()
    {
        Load();
        Run(2, KeyCode.D);
        player.currentHealth  = 2;
        player.currentStamina = 7.5f;
        Run(0.02f);
        var t_Hud = Find<UISystem>();
        // Six hearts: with health 2 the first two are red and the rest black.
        Assert.Equal(new[] { Color.red, Color.red, Color.black, Color.black, Color.black, Color.black }, t_Hud.healthHearts.Select(p_Heart => p_Heart.color));
        Assert.Equal(7.5f, t_Hud.staminaSlider.value);
        Assert.Equal(player.maxStaminaValue, t_Hud.staminaSlider.maxValue);
        Assert.Equal(world.GetScore().ToString(), t_Hud.highscoreText.text);
    }

    [Fact]
    public void TransitioningIgnoresStateRequestsUnlessOverridden()
    {
        Load();
        Run(0.1f);
        // Default accepts Healing; once Transitioning, a plain request for Attacking is dropped,
        // and only the override flag forces Default.
        player.TrySetState(PlayerCharacterBase.e_State.Healing);
        Assert.Equal(PlayerCharacterBase.e_State.Healing, player.currentState);
        player.TrySetState(PlayerCharacterBase.e_State.Transitioning);
        player.TrySetState(PlayerCharacterBase.e_State.Attacking);
        Assert.Equal(PlayerCharacterBase.e_State.Transitioning, player.currentState);
        player.TrySetState(PlayerCharacterBase.e_State.Default, true);
        Assert.Equal(PlayerCharacterBase.e_State.Default, player.currentState);
    }

    [Fact]
    public void HitsAndHealingStayWithinZeroAndMaxHealth()
    {
        Load();
        Run(0.1f);
        // Healing past the maximum is clamped, and OnHit returns false while the player lives.
        player.ModifyCurrentHealth(3);
        Assert.Equal(player.maxHealth, player.currentHealth);
        Assert.False(player.OnHit(2, false));
        Assert.Equal(player.maxHealth - 2, player.currentHealth);
        // With its second argument true, a one-point hit still drops health from maxHealth - 2 to
        // zero; later hits keep it at zero and return true.
        Assert.True(player.OnHit(1, true));
        Assert.Equal(0, player.currentHealth);
        Assert.True(player.OnHit(1, false));
        Assert.Equal(0, player.currentHealth);
        Run(0.04f);
        // A short run after death is enough for the game over scene to be loaded.
        Assert.Equal("GameOverScene", EngineHost.activeScene);
    }
}
