using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs day and night in turn; progress goes from 0 to 1 through each half, and the matching event
/// fires as one half gives way to the other.
/// </summary>
public class DayNightCycle : MonoBehaviour
{
    public float dayDuration   = 60.0f;
    public float nightDuration = 30.0f;

    [HideInInspector]
    public float progress;
    [HideInInspector]
    public bool  m_Night;

    public UnityEvent dayToNightEvent = new UnityEvent();
    public UnityEvent nightToDayEvent = new UnityEvent();

    private void Update()
    {
        progress += Time.deltaTime / (m_Night ? nightDuration : dayDuration);
        if (progress < 1.0f)
        {
            return;
        }

        progress -= 1.0f;
        m_Night   = !m_Night;
        if (m_Night)
        {
            dayToNightEvent.Invoke();
        }
        else
        {
            nightToDayEvent.Invoke();
        }
    }
}
