/*
 * Human-form player behaviour. Each physics step in Default turns input into agent velocity. The
 * transition state turns the character into a wolf in a single step.
 */
using System.Collections;
using UnityEngine;

public class PlayerBehaviourHuman : PlayerBehaviourBase
{
    public override IEnumerator Update_DefaultState()
    {
        var t_Input = m_PlayerCharacter.GetInputMoveVector();
        var t_Sprint = 1f;

        if (m_PlayerCharacter.IsSprinting())
        {
            // Sprinting drains stamina by one unit per second of physics time.
            m_PlayerCharacter.currentStamina -= Time.fixedDeltaTime;
            t_Sprint = m_PlayerCharacter.runModifier;
        }

        // Normalizing keeps diagonal input from moving faster. Speed is moveVelocity, multiplied
        // by runModifier while sprinting.
        m_PlayerCharacter.m_Velocity = t_Input.normalized * m_PlayerCharacter.moveVelocity * t_Sprint;
        
        if (m_PlayerCharacter.agent)
        {
            m_PlayerCharacter.agent.velocity = m_PlayerCharacter.m_Velocity;
        }
        
        yield return new WaitForFixedUpdate();
    }

    public override IEnumerator Update_TransitionState()
    {
        m_PlayerCharacter.agent.ResetPath();
        m_PlayerCharacter.m_Velocity = Vector3.zero;
        m_PlayerCharacter.currentWereWolfState = PlayerCharacterBase.e_WereWolfState.Wolf;
        // Default is set before the behaviour and animators swap, so the Transitioning loop ends
        // after this step.
        m_PlayerCharacter.TrySetState(PlayerCharacterBase.e_State.Default, true);
        m_PlayerCharacter.currentBehaviour     = m_PlayerCharacter.wolfBehaviour;
        m_PlayerCharacter.humanAnimator.gameObject.SetActive(false);
        m_PlayerCharacter.wolfAnimator.gameObject.SetActive(true);


        yield return null;
    }
}
