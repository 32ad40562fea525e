/// <summary>
/// Kinds of gacha page, as the hundreds of a gacha id (gachaId / 100) give them.
/// </summary>
public static class GachaTopType
{
	public const int charge = 0;
	public const int charge_add = 1;
	public const int event_ = 2;
	public const int no_charge = 3;
	public const int charge_step = 4;
}
