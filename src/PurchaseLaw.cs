/// <summary>
/// Empty location class whose behaviour all comes from LocationDefault.
/// </summary>
public class PurchaseLaw : LocationDefault<PurchaseLaw>
{
}
