/*
 * Persistent wall gimmick that applies its abnormal status to every character in range each time
 * it executes, and never removes itself.
 */
using UnityEngine;

public class GimmickActionAbnormalWall : IGimmickActionImplement
{
    public override void Init()
    {
        base.Init();
    }

    public override void Execute()
    {
        base.Execute();

        foreach (var i in GetHitTargets(GimmickHitTarget.targetType.character))
        {
            i.core.AddAbnormalStatus(abnormal);
        }
    }
}
