/*
 * One-shot bomb gimmick. When it executes, it first disables its own trigger so it cannot fire
 * again. It then gives its abnormal status to every character hit, sets off every gimmick hit as a
 * chain after the configured delay, and finally removes itself.
 */
using UnityEngine;

public class GimmickActionAbnormalBomb : IGimmickActionImplement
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
            i.core.AddAbnormalStatus(abnormal);
        }

        foreach (var i in GetHitTargets(GimmickHitTarget.targetType.gimmick))
        {
            i.gimmick.ChainExecute(setting.getChainTime);
        }

        Death();
    }
}
