// Stand-in for the Unity engine: a 2D vector, also used for plain (min, max) pairs.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_X, float p_Y)
        {
            x = p_X;
            y = p_Y;
        }

        public static implicit operator Vector3(Vector2 p_Vector)
        {
            return new Vector3(p_Vector.x, p_Vector.y, 0);
        }
    }
}
