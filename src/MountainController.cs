/*
 * Scrolls a row of mountains with parallax: each sits at the parent's x times speed plus width per
 * slot. The slot offset advances by one whenever the first mountain falls more than half the row's
 * total width behind the parent.
 */
using UnityEngine;

public class MountainController : MonoBehaviour
{
    [Space]
    public  float              width = 35;
    public  Transform[]        mountains;
    public  float              speed;
    private int                m_Forward = -2;


    void Update()
    {
        if (transform.parent.position.x - mountains[0].position.x > width * (mountains.Length / 2f))
            m_Forward++;

        for (var i = 0; i < mountains.Length; i++)
        {
            var t_Pos = mountains[i].transform.position;
            t_Pos.x                      = transform.parent.position.x * speed + width * (i + m_Forward);
            mountains[i].transform.position = t_Pos;
        }

    }
}
