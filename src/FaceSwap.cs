/*
 * Switches a character between neutral and aggressive faces by scaling one set to one and the
 * other to zero; hidden faces stay active. Start shows neutral, and the night and day methods
 * select the two moods.
 */
using UnityEngine;

public class FaceSwap : MonoBehaviour
{
    public Transform[]    neutralFaces;
    public Transform[]    aggroFaces;

    private void Start()
    {
        SetFaceMood(false);
    }

    public void ToggleFaceToNight()
    {
        SetFaceMood(true);
    }

    public void ToggleFaceToDay()
    {
        SetFaceMood(false);
    }

    public void SetFaceMood(bool p_Aggro)
    {
        Vector3 t_NeutralScale = Vector3.one;
        Vector3 t_AggroScale   = Vector3.zero;

        if (p_Aggro)
        {
            t_NeutralScale = Vector3.zero;
            t_AggroScale   = Vector3.one;
        }

        foreach (var t_AggroFace in aggroFaces)
            t_AggroFace.transform.localScale = t_AggroScale;

        foreach (var t_NeutralFace in neutralFaces)
            t_NeutralFace.transform.localScale = t_NeutralScale;
    }
}
