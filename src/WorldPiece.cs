/*
 * Sets up one world piece when it starts. It trims its child enemies to the current spawn share
 * and keeps the rest inactive while the navmesh is built and refreshed along the chain of previous
 * pieces, then activates them. Enemies are stopped when World removes the piece and stopped and
 * destroyed when the piece itself is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.AI.Navigation;

public class WorldPiece : MonoBehaviour
{
    public float width = 100.0f;
    public int maxEnemies = 99;
    private List<EnemyBase> m_PossibleEnemies = new List<EnemyBase>();

    public NavMeshSurface navMesh;

    public WorldPiece previous;

    IEnumerator Start()
    {
        m_PossibleEnemies.AddRange(GetComponentsInChildren<EnemyBase>());

        // Keeps ceil(min(maxEnemies, count) × spawn share) enemies; e.g. 10 enemies at 0.25 keep
        // 3, and a share of 0 removes them all. Random ones are destroyed until that count is
        // left.
        int t_MaxEnemies = Mathf.CeilToInt(Mathf.Min(maxEnemies, m_PossibleEnemies.Count) * World.instance.enemySpawnPercentage);
        while (m_PossibleEnemies.Count > t_MaxEnemies)
        {
            int t_RandomEnemy = Random.Range(0, m_PossibleEnemies.Count);
            Destroy(m_PossibleEnemies[t_RandomEnemy].gameObject);
            m_PossibleEnemies.RemoveAt(t_RandomEnemy);
        }

        foreach (EnemyBase t_Enemy in m_PossibleEnemies)
        {
            t_Enemy.gameObject.SetActive(false);
        }

        navMesh.BuildNavMesh();
        // Enemies stay inactive until this piece and every earlier linked piece have updated their
        // navmesh.
        yield return RecursiveUpdateNavMesh();

        foreach (EnemyBase t_Enemy in m_PossibleEnemies)
        {
            t_Enemy.gameObject.SetActive(true);
        }
    }

    public void StopAllEnemies()
    {
        foreach (EnemyBase t_Enemy in m_PossibleEnemies)
        {
            if (t_Enemy != null)
            {
                t_Enemy.Stop();
            }
        }
    }

    private void OnDestroy()
    {
        foreach (EnemyBase t_Enemy in m_PossibleEnemies)
        {
            if (t_Enemy)
            {
                t_Enemy.Stop();
                Destroy(t_Enemy.gameObject);
            }
        }
    }

    /// <summary>
    /// Each update is awaited before moving to the previous piece; a destroyed previous piece tests
    /// false, so the walk stops at the oldest piece still present.
    /// </summary>
    public IEnumerator RecursiveUpdateNavMesh()
    {
        yield return navMesh.UpdateNavMesh(navMesh.navMeshData);
        Debug.Log("Yay we built moar.");

        if (previous)
        {
            yield return previous.RecursiveUpdateNavMesh();
            Debug.Log("Yay we built moar.");
        }
    }
}
