using UnityEngine;

/// <summary>
/// Draws a line from start to end while both are set.
/// </summary>
public class BloodLustLineController : MonoBehaviour
{
    public Transform    start;
    public Transform    end;
    public LineRenderer lineRenderer;

    private void Update()
    {
        lineRenderer.enabled = start && end;
        if (lineRenderer.enabled)
        {
            lineRenderer.SetPosition(0, start.position);
            lineRenderer.SetPosition(1, end.position);
        }
    }
}
