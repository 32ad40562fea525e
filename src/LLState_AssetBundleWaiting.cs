/*
 * A loading state that checks or downloads asset bundles when the base state runs its callback,
 * then runs the caller's callback and removes itself from the background frame. Execute turns a
 * loading indicator on and Close turns it off, both under the same handle object. The download is
 * a reload when fixDownload is set, and fixDownload is forced whenever login-at-ready is off.
 * Otherwise it is an update-and-ready, followed by loading the boot asset collection. Load errors
 * go to the caller's handler, or else to a dialog that returns to the boot state.
 */
using System.Collections.Generic;
using UnityEngine;

public class LLState_AssetBundleWaiting : LLState_Base<AssetBundleWaiting>
{
    public static string tipskey = "LLState_AssetBundleWaiting.callback";

    object loaderhundle = "LLState_AssetBundleWaiting.loading";

    public LLState_AssetBundleWaiting(System.Action addcallback, System.Action OnErrorConfig = null, bool fixDownload = false)
    {
        this.callback += () => 
        {
            // The loading tips under tipskey are hidden after the caller's own work, since
            // delegate parts run in the order they were added.
            addcallback += () => LoadBase.isLoadingTips(false, tipskey, TipsData.typeCode.all);
            System.Action act = addcallback;
            if (LoaderSetting.instance.ASSETBUNDLE_isLoginAtReady)
            {
                act = () => 
                {
                    // When login-at-ready is on, the boot asset collection is loaded by key after
                    // the update, and the caller's callback runs only once that finishes.
                    AssetBundleDLFromXML.LoadFromKeys(UtilityAssetBundleLoading.AssetBundleCollectionOnBoot(), addcallback, true, true);
                };
            }
            else
            {
                // Forcing fixDownload here sends every case with login-at-ready off into the
                // reload branch below.
                fixDownload = true;
                act = () => addcallback();
            }
            // Removing this state is added last, so it runs after the download completion logic
            // above.
            act += () => LocationEntityBase<BackGroundFrame>.RemoveLocation(this);
            if (null != DialogLoadingController.getInstance())
            {
                DialogLoadingController.getInstance().isAllDownload = fixDownload;
            }
            if (fixDownload)
            {
                Debug.Log("assetbundle waiting ...fixdownload");
                // A null OnErrorConfig falls back to OnErrorConfigDefault.
                UtilityAssetBundleLoading.ReloadAtDefaultOrTutorial(act, OnErrorConfig ?? OnErrorConfigDefault);
            }
            else if (LoaderSetting.instance.ASSETBUNDLE_isLoginAtReady)
            {
                Debug.Log("assetbundle waiting ...update");
                UtilityAssetBundleLoading.UpdateAndReadyAtDefaultOrTutorial(act, OnErrorConfig ?? OnErrorConfigDefault);
            }
            else
            {
                Debug.Log("assetbundle waiting ...reload");
                UtilityAssetBundleLoading.ReloadAtDefaultOrTutorial(act, OnErrorConfig ?? OnErrorConfigDefault);
            }
        };
    }
    public override void Close()
    {
        // This must pass the same loaderhundle object as Execute so that the indicator it started
        // is the one stopped.
        LoadBase.isLoading(false, loaderhundle);
        base.Close();
    }
    public override void Execute()
    {
        LoadBase.isLoading(true, loaderhundle);
        base.Execute();
    }
    public override void OnBackButton()
    {
        BackGroundFrame.next_state = new LLState_BootFrame();
    }
    private void OnErrorConfigDefault()
    {
        // Indices 0 and 1 become the dialog text and index 3 the yes label, so the message needs
        // at least four comma-separated parts. The yes action closes the dialog with a callback
        // that switches to a new boot state.
        var messages = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "ILoadJsonUserNlib.getMessage", "0", "xmls").Split(',');
        DialogController.setActive(new string[] { messages[0], messages[1] },
                                    new Dictionary<DialogController.selector, DialogController.Customize>()
                                    {
                                        { DialogController.selector.yes, new DialogController.Customize(){ text = messages[3], action = () => DialogController.setActive(false, () => BackGroundFrame.next_state = new LLState_BootFrame()) } },
                                    }, DialogRequestManager.Request.RequestType.message);
    }
}
