/// <summary>
/// Codes of the skill settings: common_type 0 is a character's own skill, 1 a common skill.
/// </summary>
public static class EnumDefine
{
	public enum COMMON_TYPE
	{
		NONE = 0,
		COMMON_SKILL = 1,
	}
}
