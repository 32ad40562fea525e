/*
 * Boot state. Execute can reset global loading, dialog and cache state, then shows a loading
 * indicator and queues two waits on the BootFrame location. The first wait opens the white fade
 * once progress finishes. The second marks the location ready and ends loading once progress and
 * initialization are both done. In the base callback it loads or reloads the endpoint, profile and
 * monster locations. After BootFrame reports that it is initialized, it offers to resume an ADV
 * sequence, then a saved quest, or else checks for pending purchases. The static helpers chain
 * endpoint load, asset readiness, boot assets and then the profile and monster locations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LLState_BootFrame : LLState_Base<BootFrame>
{
    /// <summary>
    /// Decides whether Execute runs the global reset and loads the boot locations; the constructor
    /// defaults it to true.
    /// </summary>
    public bool isInitialize = false;
    public LLState_BootFrame(bool initialize = true)
    {
        isInitialize = initialize;
    }
    /// <summary>
    /// Handle for the loading indicator that Execute turns on and OnBootLogoControll's queued
    /// action turns off.
    /// </summary>
    string loading = "LLState_BootFrame.Execute.loading";
    /// <summary>
    /// While LoaderSetting.SkipBootFrame is set, a loading indicator stays on under this handle;
    /// nothing in this class turns it off.
    /// </summary>
    public static string skiphundler = "LLState_BootFrame.Execute.SkipBootFrame";
    public override bool isWaitChangeStateOfFadeTime() { return true; }
    public override float changeStateScreenTime() { return StaticChangeStateScreenTime; }
    /// <summary>
    /// The static properties let the static ExecBootInitial reset the same fader type that the
    /// instance overrides report.
    /// </summary>
    static float StaticChangeStateScreenTime { get { return 1f; } }
    public override BackGroundFrame.ScreenFilter changeStateScreenType() { return StaticChangeStateScreenType; }
    static BackGroundFrame.ScreenFilter StaticChangeStateScreenType { get { return BackGroundFrame.ScreenFilter.ScreenWhite; } }
    public override void Close()
    {
        // Clears the hidden-object list, including the "ExecBootInitial" entry that
        // ExecBootInitial adds.
        LoadBase.isLoadingObjectHiddenList.Clear();
        base.Close();
    }
    public override void Execute()
    {
        // The reset runs before the indicator is turned on, because ExecBootInitial may call
        // LoadBase.Reset.
        if (isInitialize) { ExecBootInitial(); }
        
        LoadBase.isLoading(true, loading);
        // Work deferred to the base state's callback; it is attached before base.Execute runs.
        callback += () =>
        {
            fadeManualOpen();

            var awake = OnBoot.instance;
            // OnBootLogoControll's queued action also deletes the awake prefab, so whichever runs
            // first does it.
            if (awake) { awake.DeleteAwakePrefab(); }

            if (isInitialize)
            {
                // ブートで必要なエンドポイントとロケーションの取得
                if (!LocationEntityBase<EndpointManager>.getInstance() || !LocationEntityBase<OwnerProfileManager>.getInstance() || !LocationEntityBase<MonsterManager>.getInstance())
                {
                    // If any one of the three locations is missing, the full chain starts from the
                    // endpoint; otherwise the existing ones are reloaded.
                    ExecLoadEndpointAndBootLocation();
                }
                else
                {
                    ExecLoadBootLocationReload();
                }
            }

            BootFrame.StartCheckInitializedFunc(() =>
            {
                if (LoaderSetting.SkipBootFrame)
                {
                    LoadBase.isLoading(true, skiphundler);
                }
                else
                {
                    Savedata_VSequence vsave;
                    // An ADV-part save takes precedence over a quest save, and the purchase check
                    // runs only when neither is active.
                    if (LLState_VSequence.isADVPart(out vsave))
                    {
                        LLState_VSequence.dialogResumeGame(vsave);
                    }
                    else
                    {
                        Savedata_QuestMainMenu save = ResumeGame.Event_SaveGame_Read();
                        if (save != null && save.isActive())
                        {
                            ResumeGame.dialogResumeGame(save);
                        }
                        else
                        {
                            // The coroutine runs on the BackGroundFrame component's
                            // StartCoroutine.
                            LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(PurchaseResume());
                        }
                    }
                }
            });
        };

        OnBootLogoControll();
        base.Execute();
    }

    private IEnumerator PurchaseResume()
    {
        Debug.Log("PurchaseResume 1 -------------------------------------------------------------------");
        // Yields each frame until no purchase is processing.
        while (PaymentPlugin.IsPurchaseProcessing())
            yield return true;

        Debug.Log("PurchaseProcessing 2 -------------------------------------------------------------------");
        // A dialog appears only when both the transaction count and the receipt list size are
        // positive.
        if (0 < PaymentPlugin.GetTransactionCount() && 0 < PaymentPlugin.GetReceiptListSize())
        {
            Debug.Log("PurchaseProcessing 3 -------------------------------------------------------------------");
            // With an account, the yes button moves to the lobby with the purchase state; without
            // one, it only closes the dialog. Message parts 0 and 1 are the text and part 2 is the
            // button label.
            if (Account.isAccount)
            {
                var message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "Purchase.AutoResume").Split(',');
                var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
                {
                    { DialogController.selector.yes,    new DialogController.Customize(){text = message[2],    action = () => { BackGroundFrame.next_state = new LLState_Lobby(typeof(LLState_Purchase)); DialogController.setActive(false); } } },
                };

                DialogController.setActive(new string[] { message[0], message[1] }, setting, DialogRequestManager.Request.RequestType.message);
            }
            else
            {
                var message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "Purchase.Resume").Split(',');
                var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
                {
                    { DialogController.selector.yes,    new DialogController.Customize(){ text = message[2],    action = () => DialogController.setActive(false) } },
                };

                DialogController.setActive(new string[] { message[0], message[1] }, setting, DialogRequestManager.Request.RequestType.message);
            }
        }
    }
    public override void OnSetNextState()
    {
        // The global reset runs here only when the background frame already holds a current state.
        if (LocationEntityBase<BackGroundFrame>.getInstance().state != null)
        {
            ExecBootInitial();
        }
        base.OnSetNextState();
    }
    public static void ExecBootInitial()
    {
        Debug.Log("<color=ff0000>++++++++++++++++++++++++ ExecBootInitial +++++++++++++++++++++++++++++</color>");
        // With isCleanCache set, the loading reset, the hidden-list entry, the tips clear and the
        // fader reset are skipped; the clears below run in every case.
        if (!UtilityAssetBundleLoading.isCleanCache)
        {
            LoadBase.Reset();
            LoadBase.isLoadingObjectHiddenList.Add("ExecBootInitial");
            LoadBase.isLoadingTipsClear();
            ACIFader fader = BackGroundFrame.getScreenFader(StaticChangeStateScreenType);
            if (null != fader) { fader.toActionOfReset(); }
        }

        LoadStreamAccessManager.Clear();

        UtilityAssetBundleLoading.ClearLocation();
        AssetBundleDLFromXML.ClearLoaderHundles();

        DialogRequestManager.Clear();
        DialogController.setActive(false);
        DialogLoadingController.setActive(false, null);
        ScreenMaskController.Clear();

        ThreadAction.Reset();
        Singleton<QueboxCollection>.ClearInstance();
        OneTimeMaskManager.ClearMask();

        FactoryPrefabFromUriElement.ClearLoadLimiter();
    }
    public static void ExecLoadEndpointAndBootLocation()
    {
        Debug.Log("1. LLState_Bootframe.ExecLoadEndpointAndBootLocation");

        // Chain: the endpoint loads, then the assets are readied, then the boot assets load, and
        // the boot location load starts from the entry callback. The completion callback sets
        // OnBootIsLoaded to true.
        LocationEntityBase<EndpointManager>.ClearLocation();
        ILocationEntity select = LocationEntityBase<EndpointManager>.LoadLocation(() => 
        {
            UtilityAssetBundleLoading.ReadyAtDefaultOrTutorial(() => 
            {
                // ExecLoadBootLocation receives an empty action here, so nothing follows the
                // profile and monster loads on this path.
                ExecLoadBootAssets(() => { ExecLoadBootLocation(() => { }); }, () =>
                {
                    AssetBundleDLFromXML.instance.OnBootIsLoaded = true;
                    Debug.Log("AssetBundleDLFromXML.instance.OnBootIsLoaded ...true");
                });
            }, null); 
        });
    }
    public static void ExecLoadBootLocation(System.Action execute)
    {
        Debug.Log("3. LLState_Bootframe.ExecLoadBootLocation. ExecLoadBootLocation");

        // Without an account, only the reload check starts and execute runs at once.
        if (Account.isAccount)
        {
            LocationEntityBase<PlayerGuide>.LoadLocation(() => { });

            // If a profile already exists, control falls through and execute runs immediately.
            // Otherwise execute waits for the profile load and then the monster load, and the
            // return keeps it from also running below.
            if (LocationEntityBase<OwnerProfileManager>.getInstance() == null)
            {
                LocationEntityBase<OwnerProfileManager>.ClearLocation();
                LocationEntityBase<OwnerProfileManager>.LoadLocation(() => 
                {
                    LocationEntityBase<MonsterManager>.ClearLocation();
                    LocationEntityBase<MonsterManager>.LoadLocation(execute);
                });
                // The finish check starts before the location loads it waits on have completed.
                BootFrame.StartCheckFinishReload();
                return;
            }
        }
        BootFrame.StartCheckFinishReload();
        execute();
    }
    public static void ClearBootLoacation()
    {
        Debug.Log("call ClearBootLoacation");
        LocationEntityBase<EndpointManager>.ClearLocation();
        LocationEntityBase<OwnerProfileManager>.ClearLocation();
        LocationEntityBase<MonsterManager>.ClearLocation();
        LocationEntityBase<BootAssetManager>.ClearLocation();
    }
    public static void ExecLoadBootLocationReload()
    {
        Debug.Log("call ExecLoadBootLocation Reload");
        // The endpoint is always cleared and reloaded, while monsters and profile are reloaded
        // only when they already exist.
        LocationEntityBase<EndpointManager>.ClearLocation();
        LocationEntityBase<EndpointManager>.LoadLocation(() => { });
        if (LocationEntityBase<MonsterManager>.getInstance() != null)
        {
            MonsterManager.Reload(true);
        }
        if (LocationEntityBase<OwnerProfileManager>.getInstance() != null)
        {
            OwnerProfileManager.Reload(true);
        }
        BootFrame.StartCheckFinishReload();
    }
    public static void ExecLoadBootAssets(System.Action _entried, System.Action _callback)
    {
        if (!Account.isAccount || Account.IsTutorial)
        {
            // The tutorial asset coroutine runs on its own; the entry and completion callbacks
            // below do not wait for it.
            LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(loadTutorialAsset());
        }
        if (LoaderSetting.instance.ASSETBUNDLE_USE_BACKGROUNDLOAD_ONBOOT)
        {
            // The flag stays false until the completion callback passed in by
            // ExecLoadEndpointAndBootLocation sets it back to true.
            AssetBundleDLFromXML.instance.OnBootIsLoaded = false;
            UtilityAssetBundleLoading.BackgroundLoadFromCache(_entried, _callback);
        }
        else
        {
            // Nothing is loaded in the background: the entry and the completion run at once.
            if (null != _entried) { _entried(); }
            if (null != _callback) { _callback(); }
        }
    }
    public static IEnumerator loadTutorialAsset(System.Action cb = null)
    {
        var loader = new FactoryPrefabFromAssetBundle();
        IEnumerator l = loader.loadAsync(DevelopPlayerSettings.instance.openingSetting.movie_bundle, DevelopPlayerSettings.instance.openingSetting.movie_resource, true, false, null);
        // Drives the loader's enumerator by hand, yielding one frame per step.
        while (l.MoveNext())
            yield return true;

        // LoadAsyncResult is destroyed. LoadAsyncResultOriginAsset is registered instead as a
        // locked prefab under the bundle name, the resource name and the opening-movie cache key.
        UnityEngine.Object.Destroy(loader.LoadAsyncResult);
        Debug.Log("<color=#fff000>..get loadTutorialAsset. finish @ {0} / {1}</color>", DevelopPlayerSettings.instance.openingSetting.movie_bundle, DevelopPlayerSettings.instance.openingSetting.movie_resource);
        PrefabCollection.getInstance().AddLockedPrefabCollection<GameObject>(
            DevelopPlayerSettings.instance.openingSetting.movie_bundle,
            DevelopPlayerSettings.instance.openingSetting.movie_resource,
            loader.LoadAsyncResultOriginAsset as GameObject,
            OwnerProfileManager.LoadprefabCacheKey.VALVORIAOpeningMovie_loadTutorialAsset.ToString());
        if (null != cb)
        {
            cb();
        }
    }


    public override void OnBackButton()
    {
        // While a Takeover location exists, back removes the takeover addition state. Otherwise a
        // dialog asks whether to quit, and its second action only closes the dialog.
        if (LocationEntityBase<Takeover>.getInstance() != null)
        {
            var state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Takeover>();
            LocationEntityBase<BackGroundFrame>.RemoveLocation(state);
        }
        else
        {
            var messages = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LLState_BootFrame.OnBackButton").Split(',');
            DialogController.setActive
            (
                messages, 
                () => Application.Quit(), 
                () => DialogController.setActive(false)
            );
        }
    }

    public void OnBootLogoControll()
    {
        System.Action act = () =>
        {
            if (LocationEntityBase<BootFrame>.getInstance() != null) { LocationEntityBase<BootFrame>.getInstance().IsLocationReady = true; }
            var awake = OnBoot.instance;
            if (awake) { awake.DeleteAwakePrefab(); }
            LoadBase.isLoading(false, loading);
        };
        const string execName = "bootframe.execute.callback";        
        // The key combines this instance's hash code with a name that fadeManualOpen also uses, so
        // both waits are queued under one key.
        string key = GetHashCode() + "." + execName; 
        // Waits until BootFrame exists, has finished progress and is initialized. It then marks
        // the location ready, deletes the awake prefab and ends the loading started in Execute.
        QueboxCollection.createQueboxAndAddQue
        (
            key,
            () => LocationEntityBase<BootFrame>.getInstance() && LocationEntityBase<BootFrame>.getInstance().isProgressFinish && LocationEntityBase<BootFrame>.getInstance().initialized,
            () => { act(); }
        );
    }

    private void fadeManualOpen()
    {
        System.Action act = () =>
        {
            ACIFader fader = BackGroundFrame.getScreenFader(this.changeStateScreenType());
            if (fader) { fader.toChange = true; }
        };
        const string execName = "bootframe.execute.callback";
        string key = GetHashCode() + "." + execName;
        QueboxCollection.createQueboxAndAddQue
        (
            key,
            () => LocationEntityBase<BootFrame>.getInstance() == null || LocationEntityBase<BootFrame>.getInstance().isProgressFinish,
            () => { act(); }
        );
    }
}
