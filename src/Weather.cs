/*
 * Drives a wind strength shared through a static property. Each time the current duration elapses,
 * a coroutine fades windStrength from its current value to a random target in 0 to 1, and the next
 * target and duration are drawn. The first fade begins only after the first duration, so
 * windStrength stays 0 until then.
 */
using System.Collections;
using UnityEngine;

public class Weather : MonoBehaviour
{
    public float          fadeTime = 1.2f;
    public float          minWindStrengthDuration = 1.8f;
    public float          maxWindStrnegthDuration = 3.6f;
    private float          m_StrengthDuration;
    private float          m_NewStrength;
    private float          m_Timer;

    private void Start()
    {
        GenerateNewStrength();
    }

    public static float windStrength
    {
        get;
        private set;
    }

    private void Update()
    {
        m_Timer += Time.deltaTime;

        if (m_Timer >= m_StrengthDuration)
        {
            StartCoroutine(FadeWindStrength(m_NewStrength, fadeTime));

            GenerateNewStrength();
            m_Timer = 0f;
        }
    }

    private void GenerateNewStrength()
    {
        m_NewStrength           = Random.value;
        // Adding fadeTime lets each interval outlast its fade, so with the defaults the next fade
        // starts 1.8 to 3.6 seconds after the previous one ends.
        m_StrengthDuration = Random.Range(minWindStrengthDuration, maxWindStrnegthDuration) + fadeTime;
    }

    /// <summary>
    /// Lerps from the current strength to p_EndStrength over p_FadeTime; the last frame's ratio
    /// may pass 1, and Lerp clamps it.
    /// </summary>
    public static IEnumerator FadeWindStrength(float p_EndStrength, float p_FadeTime)
    {
        var t_CurrentTime = 0f;
        var t_Start       = windStrength;

        while (t_CurrentTime < p_FadeTime)
        {
            t_CurrentTime += Time.deltaTime;
            windStrength  =  Mathf.Lerp(t_Start, p_EndStrength, t_CurrentTime / p_FadeTime);
            yield return null;
        }
    }
}
