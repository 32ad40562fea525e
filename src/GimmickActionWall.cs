/*
 * Passive wall gimmick whose execution only runs the shared hit scan and effect.
 */
using UnityEngine;

public class GimmickActionWall : IGimmickActionImplement
{
    public override void Init()
    {
        base.Init();
    }

    public override void Execute()
    {
        base.Execute();
    }
}
