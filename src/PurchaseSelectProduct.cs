/*
 * Product list location. Each time it is enabled, it registers itself as the Purchase location's
 * notification target, hides the user profile display and fires a one-shot activation action. A
 * paid point update is passed on as setPossessionPoint to this object and its children.
 */
using UnityEngine;

/// <summary>
/// 有償石購入画面クラス
/// </summary>
public class PurchaseSelectProduct : LocationDefault<PurchaseSelectProduct>, IPurchaseNotification
{
    /// <summary>
    /// One-shot hooks: each is reset to an empty action right after it is called.
    /// </summary>
    public System.Action OnCallActive = () => { };
    public System.Action OnCallNonActive = () => { };
    

    public GameObject bannerbox;
    public bool setbannerentry = false;
    public bool reloadable_bannerinfo;

    public GameObject originbannerline;
    public VALVORIASendMessageTelegram bannerobject;

    void IPurchaseNotification.updatePaidPoint(int paidPoint)
    {
        // No receiver is required, so objects without setPossessionPoint are skipped.
        gameObject.BroadcastMessage("setPossessionPoint", SendMessageOptions.DontRequireReceiver);
    }

    void OnEnable()
    {
        // Registration reruns on every enable, so the Purchase location always notifies the most
        // recently enabled instance.
        AutoComponentPostAction();

        OnCallActive();
        OnCallActive = () => { };
    }

    void OnDisable()
    {
        OnCallNonActive();
        OnCallNonActive = () => { };
    }

    public override void AutoComponentPostAction()
    {
        var purchase = LocationEntityBase<Purchase>.getInstance();
        Debug.Log("PurchaseSelectProduct AutoComponentPostAction {0}", purchase.GetHashCode());

        if (null != purchase)
        {
            purchase.SetNotification(this);
        }

        ParameterUserProfile.SetVisibilty(false);

        base.AutoComponentPostAction();
    }

    /// <summary>
    /// Forwards to Purchase.StartPayment, where the point and spending limits are checked.
    /// </summary>
    private void OnStartPayment(MstPaymentProduct.Data data)
    {
        var purchase = LocationEntityBase<Purchase>.getInstance();
        Debug.Log("PurchaseSelectProduct OnStartPayment {0}", purchase.GetHashCode());

        if (null != purchase)
        {
            purchase.StartPayment(data);
        }
    }
}
