/// <summary>
/// Location type with no members beyond those inherited from LocationDefault.
/// </summary>
public class PurchaseConfirmAge : LocationDefault<PurchaseConfirmAge>
{

}
