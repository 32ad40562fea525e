/*
 * Payment front end. Its pre-action adds a PaymentControll, registers the dialog message keys and
 * seeds the paid point and period payment totals from the owner profile. StartPayment checks a
 * paid point cap, an age-tier spending limit and payment availability, in that order, before
 * handing the product to PaymentControll. On completion the totals are taken from the result and
 * the profile is reloaded. If a notification target is set, a coroutine waits for the profile's
 * total paid point to change before notifying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 購入確認系クラス
/// </summary>
public class Purchase : LocationDefault<Purchase>
{
    /// <summary>
    /// Static, so every Purchase instance shares it; it is set from the owner profile and from each
    /// payment result.
    /// </summary>
    public static int PeriodPaymentPrice = 0;

    PaymentControll payment;
    IPurchaseNotification notification;

    int nowPaidPoint = 0;

    public void SetNotification(IPurchaseNotification obj)
    {
        notification = obj;
    }

    public void SetAge(PaymentControll.SelectAge age)
    {
        // Needs AutoComponentPreAction to have run first, because payment is created there.
        payment.Age = age;
    }

    public void StartPayment(MstPaymentProduct.Data data)
    {
        PurchaseSetting setting = ILoadJsonUserDefault<PurchaseSetting>.GetInstance().Get("0");
        // Example: paid point 9000 plus a quantity of 1500 is 10500, which exceeds a max of 10000,
        // so the limit dialog shows and no payment starts.
        if (nowPaidPoint + data.item_quantity > setting.max_paid_point)
        {
            showDialogOk("Purchase.LimitPaidPoint", ',');
            return;
        }

        // Example: a tier limit of 5000, a period total of 4000 and a price of 1200 give 5200,
        // which is blocked. Ages outside the two tiers get 0, which the check below treats as no
        // limit.
        int paymentPrice = Purchase.PeriodPaymentPrice + data.price;
        int maxPrice;
        switch (payment.Age)
        {
            case PaymentControll.SelectAge.under16: maxPrice = setting.paid_limit_tier1; break;
            case PaymentControll.SelectAge.over16: maxPrice = setting.paid_limit_tier2; break;
            default: maxPrice = 0; break;
        }

        if (0 < maxPrice && maxPrice < paymentPrice)
        {
            // An explicit "0" is passed because formatting zero with "#,#" yields an empty string.
            showDialogOk("Purchase.LimitPayment", '|', null, (0 >= Purchase.PeriodPaymentPrice) ? "0" : Purchase.PeriodPaymentPrice.ToString("#,#"));
            return;
        }

        if (!payment.IsEnablePayment)
        {
            showDialogOk("Purchase.DisabledPayment", ',');
            return;
        }

        // A false return from PaymentControll shows the same disabled dialog as payment being off.
        if (!payment.StartPayment(data, paymentCompleteDelegate))
        {
            showDialogOk("Purchase.DisabledPayment", ',');
            return;
        }
    }

    public override void AutoComponentPreAction()
    {
        base.AutoComponentPreAction();

        payment = gameObject.AddComponent<PaymentControll>();
        payment.messageTransform = transform;

        payment.SetDialogContentId(PaymentControll.DialogKey.start, "Purchase.StartPayment");
        payment.SetDialogContentId(PaymentControll.DialogKey.resume, "Purchase.ResumePayment");
        payment.SetDialogContentId(PaymentControll.DialogKey.bought, "Purchase.Bought");
        payment.SetDialogContentId(PaymentControll.DialogKey.failed, "Purchase.Failed");
        payment.SetDialogContentId(PaymentControll.DialogKey.complete, "Purchase.Complete");

        var profile = ParameterUserProfile.OwnerProfile;
        nowPaidPoint = profile.paidPoint;
        PeriodPaymentPrice = profile.periodPaymentPrice;
    }

    public override bool AutoComponentPreActionFinished()
    {
        // The location does not count as finished while a payment is still processing.
        if (payment.IsProcessing)
            return false;
        return base.AutoComponentPreActionFinished();
    }

    private void paymentCompleteDelegate(int status, PaymentResult result)
    {
        // A null result changes nothing.
        if (null != result)
        {
            PeriodPaymentPrice = result.periodPaymentPrice;
            nowPaidPoint = result.paidPoint;

            OwnerProfileManager.Reload(false);

            if (null != notification)
            {
                StartCoroutine(UpdateCorutine());
            }
        }
    }

    IEnumerator UpdateCorutine()
    {
        // Keeps the profile object read before the reload and yields each frame until the current
        // profile's total paid point differs from it.
        UserProfile profile_before = ParameterUserProfile.OwnerProfile;
        OwnerProfileManager.Reload(false);
        do
        {
            yield return true;
        }
        while (profile_before.totalPaidPoint.Equals(ParameterUserProfile.OwnerProfile.totalPaidPoint));

        // Reports nowPaidPoint as taken from the payment result.
        notification.updatePaidPoint(nowPaidPoint);
    }

    private void showDialogOk(string mesKey, char separator, System.Action callback = null, params object[] param)
    {
        // The message is formatted with param. A null or empty message shows no dialog, and with
        // no callback given, the button just closes the dialog.
        string message = Messages.get(transform, mesKey, param);
        if (null == callback)
        {
            callback = () => DialogController.setActive(false);
        }

        if (!string.IsNullOrEmpty(message))
        {
            string[] texts = message.Split(separator);

            DialogController.setActive(texts, callback);
        }
    }

    protected override ILoadStreamUserCollection<Purchase> getLSUserCollectionClass()
    {
        return collection as ILoadStreamUserCollection<Purchase>;
    }

    /// <summary>
    /// Created on first access and reused after that, with this component's gameObject assigned.
    /// </summary>
    private object _collection = null;
    private object collection
    {
        get
        {
            if (_collection == null)
                _collection = new LSUser_Purchase<Purchase>() { gameObject = this.gameObject };

            return _collection;
        }
    }
}

/// <summary>
/// Names the JSON loaders for purchase settings and payment products that this location loads.
/// </summary>
public class LSUser_Purchase<T>: ILoadStreamUserCollection<T>
{
    public override System.Type[] List()
    {
        return new System.Type[]
        {
            typeof(LoadJsons_PurchaseSetting),
            typeof(LoadJsons_MstPaymentProduct),
        };
    }
}
