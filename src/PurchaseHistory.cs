/*
 * Empty location class whose behaviour all comes from LocationDefault.
 */
using UnityEngine;

public class PurchaseHistory : LocationDefault<PurchaseHistory>
{
}
