/*
 * Resets the world rotation every frame so forward points straight up, whatever the parent does.
 */
using UnityEngine;

public class FireController : MonoBehaviour
{
    void Update()
    {
        transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);
    }
}
