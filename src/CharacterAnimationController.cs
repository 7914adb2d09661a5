using UnityEngine;

/// <summary>
/// Drives one character graphic: faces it along the movement and plays its animations.
/// </summary>
public class CharacterAnimationController : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// Faces left or right by the sign of the direction's x; a direction with no x keeps the facing.
    /// </summary>
    public void UpdateGraphic(Vector3 p_Direction, float p_Speed)
    {
        if (p_Direction.x != 0)
        {
            Vector3 t_Scale = transform.localScale;
            t_Scale.x            = System.Math.Abs(t_Scale.x) * System.Math.Sign(p_Direction.x);
            transform.localScale = t_Scale;
        }

        animator.SetFloat("Speed", p_Speed);
    }

    public void UpdateAttack()
    {
        animator.SetTrigger("Attack");
    }

    public void UpdateEat()
    {
        animator.SetTrigger("Eat");
    }

    public void UpdateDeath()
    {
        animator.SetTrigger("Death");
    }
}
