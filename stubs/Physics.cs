// Stand-in for the Unity engine: overlap queries against the scene's colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// The live colliders on a layer in the mask whose closest point lies within the radius.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 p_Position, float p_Radius, int p_LayerMask)
        {
            var t_Found = new List<Collider>();
            foreach (var t_Component in EngineHost.LiveComponents())
            {
                if (t_Component is Collider t_Collider && t_Collider.enabled && (p_LayerMask & (1 << t_Collider.gameObject.layer)) != 0
                    && (t_Collider.ClosestPoint(p_Position) - p_Position).sqrMagnitude <= p_Radius * p_Radius)
                {
                    t_Found.Add(t_Collider);
                }
            }

            return t_Found.ToArray();
        }
    }
}
