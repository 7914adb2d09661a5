/*
 * Colors a 2D light from a gradient over a full day-night cycle. Day progress maps to its first
 * half and night to its second, so mid-night samples 0.75.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class SunColor : MonoBehaviour
{
    public Gradient gradient;
    private Light2D m_Sun;
    
    
    void Start()
    {
        m_Sun = GetComponent<Light2D>();
        m_Cycle = FindObjectOfType<DayNightCycle>();
    }
    
    DayNightCycle m_Cycle;

    // Update is called once per frame
    public void Update()
    {
        var t_Progress = m_Cycle.progress * 0.5f + (m_Cycle.m_Night ? 0.5f : 0);
        m_Sun.color = gradient.Evaluate(t_Progress);
    }
}
