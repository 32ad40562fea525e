/*
 * Store for SkillSetting records; getApiName only defers to the base class.
 */
using UnityEngine;

public class LoadJsons_SkillSetting : ILoadJsonUserDefault<SkillSetting>
{
    public override string getApiName()
    {
        return base.getApiName();
    }
}
