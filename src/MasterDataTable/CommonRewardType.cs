namespace MasterDataTable
{
	/// <summary>
	/// Reward categories as PrizeData.category values (PrizeData.prize_type numbers).
	/// </summary>
	public static class CommonRewardType
	{
		public const int GOLD = (int)PrizeData.prize_type.CATEGORY_MONEY;
	}
}
