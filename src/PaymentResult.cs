/// <summary>
/// The server's answer to a checked receipt: the player's paid points and the money spent in the
/// current period after the purchase.
/// </summary>
[System.Serializable]
public class PaymentResult : ISetting
{
	public int paidPoint { get; set; }
	public int freePoint { get; set; }
	public int periodPaymentPrice { get; set; }
}
