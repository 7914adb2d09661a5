/*
 * Fans each Trigger call out to both a code-side delegate and an inspector-wired UnityEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AnimationTrigger : MonoBehaviour
{
    public Action         trigger;
    public UnityEvent     triggerGameEvent;
    
    public void Trigger()
    {
        trigger?.Invoke();
        triggerGameEvent?.Invoke();
    }
}
