/*
 * Persistent wall gimmick that damages each character in range every time it executes. Characters
 * for which ObjectGimmick.IsCheckBreakableGimmick returns true are left undamaged.
 */
using UnityEngine;

public class GimmickActionDamageWall : IGimmickActionImplement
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
            // A true result only logs; the character takes no damage from this wall.
            if (ObjectGimmick.IsCheckBreakableGimmick(i.core, gameObject))
            {
                Debug.Log("GimmickActionDamageWall : NoDamage ------------------------------------------------");
            }
            else
            {
                i.core.GimmickDamage(this);
            }
        }
    }
}
