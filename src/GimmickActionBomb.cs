/*
 * One-shot bomb gimmick. It disables its trigger, damages every character hit, sets off every
 * gimmick hit as a chain after the configured delay, then removes itself.
 */
using UnityEngine;

public class GimmickActionBomb : IGimmickActionImplement
{
    public override void Init()
    {
        base.Init();
    }

    public override void Execute()
    {
        base.Execute();
        ChangeEnable(false);

        foreach (var i in GetHitTargets(GimmickHitTarget.targetType.character))
        {
            i.core.GimmickDamage(this);
        }

        foreach (var i in GetHitTargets(GimmickHitTarget.targetType.gimmick))
        {
            i.gimmick.ChainExecute(setting.getChainTime);
        }

		Death();
    }
}
