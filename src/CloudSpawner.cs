/*
 * Keeps a band of clouds around this object's x position. Start scatters an initial set. Update
 * spawns a cloud cloudForward ahead each time the object has travelled far enough, and destroys
 * clouds more than cloudForward behind it. Spawning follows distance moved, not time, through a
 * countdown that shrinks by each frame's x movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    public  int   numberOfCloudsOnStart = 10;
    [Space]
    public  float cloudDepth            = 40;
    public  float cloudForward          = 200;
    public  Cloud prefab;
    public  Vector2 spawnCloudEvery;
    private float SpawnCloudAfter;

    private Vector3        m_LastPosition;
    private List<Transform> m_Clouds;

    private void Start()
    {
        m_Clouds = new List<Transform>();

        for (var i = 0; i < numberOfCloudsOnStart; i++)
        {
            var t_Cloud = Instantiate(prefab);
            m_Clouds.Add(t_Cloud.transform);

            t_Cloud.transform.position = new Vector3(Random.Range(-cloudForward, cloudForward), 0, cloudDepth + Random.Range(-1f, 1f));
        }
    }

    private void Update()
    {
        // The countdown starts at 0, so the first Update spawns a cloud at once.
        if (SpawnCloudAfter <= 0)
        {
            var t_Cloud = Instantiate(prefab);
            m_Clouds.Add(t_Cloud.transform);

            t_Cloud.transform.position =  new Vector3(transform.position.x + cloudForward, 0, cloudDepth + Random.Range(0f, cloudDepth));
            SpawnCloudAfter = Random.Range(spawnCloudEvery.x, spawnCloudEvery.y);
        }


        var t_DeltaMove = transform.position.x - m_LastPosition.x;
        // Moving left raises the countdown, so only rightward travel leads to spawns; moving 2
        // units with 5 left leaves 3.
        SpawnCloudAfter -= t_DeltaMove;
        
        m_LastPosition = transform.position;

        for (var i = 0; i < m_Clouds.Count; i++)
        {
            if (transform.position.x - m_Clouds[i].position.x > cloudForward)
            {
                Destroy(m_Clouds[i].gameObject);
                m_Clouds.RemoveAt(i);

                // Step back after RemoveAt so the element shifted into slot i is not skipped.
                i--;
            }
        }
    }
}
