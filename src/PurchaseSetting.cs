using System;

/// <summary>
/// Purchase limits: the most paid points one may hold, and the monthly spend limits by age tier.
/// </summary>
[Serializable]
public class PurchaseSetting : ISetting
{
	public int max_paid_point;
	public int paid_limit_tier1;
	public int paid_limit_tier2;
}
