// Stand-in for the Unity engine: one colour of a Gradient at a time from 0 to 1.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color p_Color, float p_Time)
        {
            color = p_Color;
            time  = p_Time;
        }
    }
}
