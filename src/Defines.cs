/// <summary>
/// Master data codes as MstMonster holds them: rarity (rare), attribute and unit type (type).
/// </summary>
public static class Defines
{
	public static class RareType
	{
		public const int N = 10;
		public const int N_Plus = 15;
		public const int R = 20;
		public const int R_Plus = 25;
		public const int HR = 30;
		public const int HR_Plus = 35;
		public const int SR = 40;
		public const int SR_Plus = 45;
		public const int SSR = 50;
		public const int SSR_Plus = 55;
		public const int UR = 60;
		public const int UR_Plus = 65;
	}

	public static class AttributeType
	{
		public const int Shinen = 1;
		public const int Shounetsu = 2;
		public const int Reigan = 3;
		public const int Reisetsu = 4;
		public const int Muzoku = 5;
	}

	public static class UnitType
	{
		public const int Chara = 0;
		public const int Strength = 1;
	}
}
