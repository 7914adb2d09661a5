// Stand-in for the Unity engine: colours blended linearly between keys the host sets.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];

        /// <summary>
        /// Alpha comes from the colour keys here, unlike Unity, which takes it from separate alpha
        /// keys.
        /// </summary>
        public Color Evaluate(float p_Time)
        {
            if (colorKeys.Length == 0)
            {
                return Color.white;
            }

            if (p_Time <= colorKeys[0].time)
            {
                return colorKeys[0].color;
            }

            for (var i = 1; i < colorKeys.Length; i++)
            {
                if (p_Time <= colorKeys[i].time)
                {
                    float t_Span = colorKeys[i].time - colorKeys[i - 1].time;
                    return Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, t_Span > 0 ? (p_Time - colorKeys[i - 1].time) / t_Span : 1);
                }
            }

            return colorKeys[colorKeys.Length - 1].color;
        }
    }
}
