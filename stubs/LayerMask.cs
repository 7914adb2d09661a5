// Stand-in for the Unity engine: a set of layers, one bit per layer.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask p_Mask)
        {
            return p_Mask.value;
        }

        public static implicit operator LayerMask(int p_Value)
        {
            return new LayerMask { value = p_Value };
        }
    }
}
