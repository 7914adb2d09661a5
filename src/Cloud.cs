/*
 * Randomizes a cloud once at start by showing one variant, picking a uniform scale within
 * minMaxSize and a drift speed of -3 to 3 units per second, then drifts it along x each frame.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public Vector2       minMaxSize;
    public GameObject[] possibleClouds;
    private float       m_Movement;

    private void Start()
    {
        var t_ChosenCloud = Random.Range(0, possibleClouds.Length);
        foreach (var t_PossibleCloud in possibleClouds)
            t_PossibleCloud.SetActive(false);

        possibleClouds[t_ChosenCloud].SetActive(true);

        var t_Size = Random.Range(minMaxSize.x, minMaxSize.y);
        transform.localScale = new Vector3(t_Size, t_Size, t_Size);

        m_Movement = Random.Range(-3f, 3f);
    }

    private void Update()
    {
        transform.position += new Vector3(m_Movement, 0, 0) * Time.deltaTime;
    }
}
