// Stand-in for the Unity engine (Unity.AI.Navigation): a surface to bake a navmesh for. Nothing is
// baked here and an update is done at once.
using UnityEngine;
using UnityEngine.AI;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : Behaviour
    {
        public NavMeshData navMeshData;

        public void BuildNavMesh()
        {
            navMeshData = new NavMeshData();
        }

        public AsyncOperation UpdateNavMesh(NavMeshData p_Data)
        {
            return new AsyncOperation();
        }
    }
}
