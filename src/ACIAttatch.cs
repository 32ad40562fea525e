/*
 * Action coroutine whose In, Out and Reset phases each run preAction then postAction, while Wait
 * ends at once; In also destroys this component afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// IN:親になるゲームオブジェクトにアタッチ
/// </summary>
class ACIAttatch : ActionCoroutineInprementBase<ACIAttatch>
{
    protected static GameObject target;

    protected Vector3 initial_position;

    protected override IEnumerator ActionOfWait()
    {
        yield break;
    }

    protected override IEnumerator ActionOfIn()
    {
        preAction();
        postAction();
        // Removing the component after both hooks makes the In phase one-shot.
        Destroy(this);
        yield break;
    }

    protected override IEnumerator ActionOfOut()
    {
        preAction();
        postAction();
        yield break;
    }

    protected override IEnumerator ActionOfReset()
    {
        preAction();
        postAction();
        yield break;
    }
}
