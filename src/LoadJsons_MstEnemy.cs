/*
 * Loads enemy master records; every field comes from EnemySetting.
 */
using System;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_MstEnemy: ILoadJsonUserDefault<MstEnemy>
{
}

[Serializable]
public class MstEnemy : EnemySetting
{
}
