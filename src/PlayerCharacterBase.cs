/*
 * Holds the player's state and werewolf form and runs a coroutine loop that hands each state to
 * the active behaviour, the human or the wolf component on the same object. Day and night events
 * from a DayNightCycle set the Transitioning state when the form must change, and TrySetState
 * keeps other requests from interrupting it. FixedUpdate marks death at zero health, tracks the
 * facing direction for both animators and regenerates stamina.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCharacterBase : CharacterBase
{
    public enum e_State
    {
        Default,
        TrapInteraction,
        /// <summary>
        /// While this state is set, TrySetState refuses changes unless told to override.
        /// </summary>
        Transitioning,
        Attacking,
        Healing,
        Dead
    }

    public enum e_WereWolfState
    {
        Human,
        Wolf
    }

    [HideInInspector]
    public Vector3 facingDirection = Vector3.forward;

    public float maxStaminaValue = 10.0f;

    public float preAttackTime = 1.0f;
    public float postAttackTime = 1.0f;
    public float preferredAttackDistance = 1.5f;
    public float maxAttackDistance = 2.5f;

    public int preHealTimer = 1;
    public int postHealTimer = 1;
    public float preferredHealDistance = 1.0f;
    public float maxHealDistance = 2.0f;

    public bool debugDisableTransitioning = false;

    [SerializeField]
    public e_State currentState { get; private set; }
    public e_WereWolfState currentWereWolfState;

    /// <summary>
    /// Behaviour the main loop dispatches to; it is swapped when the form changes.
    /// </summary>
    public PlayerBehaviourBase currentBehaviour;
    public PlayerBehaviourHuman humanBehaviour { get; private set; }
    public PlayerBehaviourWolf wolfBehaviour { get; private set; }

    private DayNightCycle m_DayNightCycle;

    public CharacterAnimationController humanAnimator;
    public CharacterAnimationController wolfAnimator;

    public float currentStamina;

    private float m_StaminaTimer;

    protected override void Awake()
    {
        // Both behaviour components must be on this object and World.instance must already be set,
        // since all three are used directly.
        base.Awake();
        World.instance.playerCharacter = this;

        humanBehaviour = GetComponent<PlayerBehaviourHuman>();
        wolfBehaviour = GetComponent<PlayerBehaviourWolf>();
        humanBehaviour.SetPlayerBase(this);
        wolfBehaviour.SetPlayerBase(this);

        currentBehaviour = humanBehaviour;
        currentWereWolfState = e_WereWolfState.Human;
        currentState = e_State.Default;

        // Only the human graphic starts active, matching the Human form set above.
        humanAnimator.gameObject.SetActive(true);
        wolfAnimator.gameObject.SetActive(false);

        m_DayNightCycle = FindObjectOfType<DayNightCycle>();
        if (m_DayNightCycle != null)
        {
            m_DayNightCycle.dayToNightEvent.AddListener(DayToNight);
            m_DayNightCycle.nightToDayEvent.AddListener(NightToDay);
        }

        currentStamina = maxStaminaValue;
    }

    private void DayToNight()
    {
        if (debugDisableTransitioning)
        {
            return;
        }

        // Day and night events write Transitioning directly, bypassing TrySetState, and only when
        // the current form is the one that must change.
        if (currentWereWolfState == e_WereWolfState.Human)
        {
            currentState = e_State.Transitioning;
        }
    }

    private void NightToDay()
    {
        if (debugDisableTransitioning)
        {
            return;
        }

        if (currentWereWolfState == e_WereWolfState.Wolf)
        {
            currentState = e_State.Transitioning;
        }
    }

    void Start()
    {
        agent.enabled = true;
        // Starts the state loop once; it runs for the life of the object.
        StartCoroutine(PlayerBehaviour());
    }

    protected override void FixedUpdate()
    {
        if (currentHealth <= 0)
        {
            // Dead is forced every step while health is at or below zero, whatever state was set.
            currentState = e_State.Dead;
        }

        // The 0.01 threshold keeps the last facing when the agent is stopped instead of
        // normalizing a near-zero vector.
        if (agent.velocity.magnitude > 0.01f)
        {
            facingDirection = agent.velocity.normalized;
        }

        // Both animators get the same data, so whichever is active shows the current heading.
        humanAnimator.UpdateGraphic(facingDirection, agent.velocity.magnitude);
        wolfAnimator.UpdateGraphic(facingDirection, agent.velocity.magnitude);


        // Stamina regains 1 point per 10 seconds of not sprinting, up to the maximum; sprinting
        // pauses the timer without resetting it.
        if (currentStamina < maxStaminaValue && !IsSprinting())
        {
            m_StaminaTimer += Time.deltaTime;
            if (m_StaminaTimer >= 10.0f)
            {
                currentStamina = Mathf.Min(currentStamina + 1.0f, maxStaminaValue);
                m_StaminaTimer = 0.0f;
            }
        }

        base.FixedUpdate();
    }

    protected virtual IEnumerator PlayerBehaviour()
    {
        // MAIN LOOP
        while (true)
        {
            // Each pass runs the current state's coroutine to completion, waits one physics step,
            // then reads currentState again. A new state therefore takes effect once the running
            // state coroutine returns.
            switch (currentState)
            {
                case e_State.TrapInteraction:
                    {
                        yield return currentBehaviour.TrapInteractionState();
                        break;
                    }
                case e_State.Transitioning:
                    {
                        yield return currentBehaviour.TransitioningState();
                        break;
                    }
                case e_State.Attacking:
                    {
                        yield return currentBehaviour.AttackingState();
                        break;
                    }
                case e_State.Healing:
                    {
                        yield return currentBehaviour.HealingState();
                        break;
                    }
                case e_State.Dead:
                    {
                        yield return currentBehaviour.DeadState();
                        break;
                    }
                case e_State.Default:
                // Default also catches any value outside the listed states.
                default:
                    {
                        yield return currentBehaviour.DefaultState();
                        break;
                    }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public bool IsSprinting()
    {
        // Sprinting needs Shift held and stamina not below zero; at exactly zero stamina it still
        // counts as sprinting.
        if (currentStamina < 0.0f)
        {
            return false;
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {
            return true;
        }
        return false;
    }

    public Vector3 GetInputMoveVector()
    {
        // Opposite keys cancel out, and a diagonal gives a vector of length about 1.41, so callers
        // normalize it.
        Vector3 t_MoveVector = Vector3.zero;
        if (Input.GetKey(KeyCode.W))
        {
            t_MoveVector.z += 1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            t_MoveVector.z += -1;
        }
        if (Input.GetKey(KeyCode.D))
        {
            t_MoveVector.x += 1;
        }
        if (Input.GetKey(KeyCode.A))
        {
            t_MoveVector.x += -1;
        }
        return t_MoveVector;
    }

    public void TrySetState(e_State p_State, bool p_Override = false)
    {
        // Any request, including the current state, is applied except while Transitioning; passing
        // p_Override true lets the transition itself finish.
        if (!p_Override)
        {
            if (currentState == e_State.Transitioning)
            {
                return;
            }
        }

        currentState = p_State;
    }
}
