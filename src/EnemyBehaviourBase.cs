/*
 * Base for default-state behaviours; this version waits one frame.
 */
using System.Collections;

using UnityEngine;

public abstract class EnemyBehaviourBase : MonoBehaviour
{
    public virtual IEnumerator InvokeBehaviour(EnemyBase.e_State p_State, EnemyBase p_Enemy)
    {
        yield return default;
    }
}
