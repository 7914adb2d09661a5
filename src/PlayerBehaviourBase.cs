/*
 * Base for player behaviours run as per-state coroutines. Each state method loops while the owning
 * character's currentState matches, yielding a virtual per-step coroutine that by default only
 * waits for the next physics update. Subclasses override the Update_ methods to act each step.
 * SetPlayerBase must be called before any state coroutine starts, since every one reads the stored
 * character.
 */
using System.Collections;
using UnityEngine;

public abstract class PlayerBehaviourBase : MonoBehaviour
{
    protected PlayerCharacterBase   m_PlayerCharacter;

    public void SetPlayerBase(PlayerCharacterBase p_PlayerCharacter)
    {
        m_PlayerCharacter = p_PlayerCharacter;
    }
    
    public virtual IEnumerator DefaultState()
    {
        // Entering Default clears the agent's path and velocity, so movement from the previous
        // state does not carry over.
        m_PlayerCharacter.agent.ResetPath();
        m_PlayerCharacter.agent.velocity = Vector3.zero;
        
        // The loop exits on the first check after currentState changes, so a step already running
        // finishes first.
        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Default)
        {
            yield return Update_DefaultState();
        }
    }

    public virtual IEnumerator Update_DefaultState()
    {
        yield return new WaitForFixedUpdate();
    }
    
    public virtual IEnumerator TrapInteractionState()
    {
        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.TrapInteraction)
        {
            yield return Update_TrapInteractionState();
        }
    }
    
    public virtual IEnumerator Update_TrapInteractionState()
    {
        yield return new WaitForFixedUpdate();
    }
    
    public virtual IEnumerator TransitioningState()
    {
        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Transitioning)
        {
            yield return Update_TransitionState();
        }
    }

    public virtual IEnumerator Update_TransitionState()
    {
        yield return new WaitForFixedUpdate();
    }


    public virtual IEnumerator AttackingState()
    {
        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Attacking)
        {
            yield return Update_AttackingState();
        }
    }

    public virtual IEnumerator Update_AttackingState()
    {
        yield return new WaitForFixedUpdate();
    }

    public virtual IEnumerator HealingState()
    {
        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Healing)
        {
            yield return Update_HealingState();
        }
    }

    public virtual IEnumerator Update_HealingState()
    {
        yield return new WaitForFixedUpdate();
    }

    public virtual IEnumerator DeadState()
    {
        while (m_PlayerCharacter.currentState == PlayerCharacterBase.e_State.Dead)
        {
            yield return Update_DeadState();
        }
    }

    public virtual IEnumerator Update_DeadState()
    {
        yield return new WaitForFixedUpdate();
    }
}
