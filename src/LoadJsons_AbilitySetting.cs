/// <summary>
/// Master of the monsters' abilities.
/// </summary>
public class LoadJsons_AbilitySetting : ILoadJsonUserDefault<AbilitySetting>
{
	public static new AbilitySetting Get(string index)
	{
		return AbilitySettingGetter.GetAbilitySetting(index);
	}
}
