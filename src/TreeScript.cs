/*
 * Gives each tree a random tint and scale once, on Awake. Each color channel and scale axis is
 * drawn independently between its min and max, so colors can mix channels from both ends and
 * shapes can stretch unevenly. Alpha is always 1.
 */
using UnityEngine;

public class TreeScript : MonoBehaviour
{
    public  SpriteRenderer sprite;
    public  Vector3        scaleMin = Vector3.one;
    public  Vector3        scaleMax = Vector3.one;
    public  Color          colorMin = Color.white;
    public  Color          colorMax = Color.white;

    private void Awake()
    {
        var      t_Color = new Color();
        t_Color.r = Random.Range(colorMin.r, colorMax.r);
        t_Color.g = Random.Range(colorMin.g, colorMax.g);
        t_Color.b = Random.Range(colorMin.b, colorMax.b);
        t_Color.a = 1;

        sprite.color = t_Color;

        var t_Scale = Vector3.one;
        t_Scale.x            = Random.Range(scaleMin.x, scaleMax.x);
        t_Scale.y            = Random.Range(scaleMin.y, scaleMax.y);
        t_Scale.z            = Random.Range(scaleMin.z, scaleMax.z);
        transform.localScale = t_Scale;
    }
}
