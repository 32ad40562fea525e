using System;

/// <summary>
/// The paid products of the store; Data is one product: its store id, price and the paid points it gives.
/// </summary>
public static class MstPaymentProduct
{
	[Serializable]
	public class Data : ISetting
	{
		public string product_id;
		public int price;
		public int item_quantity;
	}
}
