/*
 * Handles the button and touch events of the boot frame screen. Each Event_ method is called by a
 * UI control, and most of them return early until the BootFrame location reports ready. They act
 * by assigning BackGroundFrame.next_state or additive_state, by opening DialogController dialogs,
 * or by flipping shared LoaderSetting and Debug flags. Flows that need a server session wrap their
 * work in an LLState_LoginCheck whose execute_action performs the real transition, and asset-heavy
 * flows go through LLState_AssetBundleWaiting with a callback that sets the following state.
 * DebugViewBackupid draws the account's backup id on screen until the dialog that added it
 * destroys it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using m2d;

class APEvent_BootFrame : AttachPrefabEvent_Base
{
	/// <summary>
	/// Holds the waiting state created by Event_Select_DonwnloadAll, so that
	/// Event_Select_DonwnloadAll_Finish can remove that same instance from BackGroundFrame once the
	/// download callback fires.
	/// </summary>
	LLState_AssetBundleWaiting state_AssetBundleWaiting;
	/// <summary>
	/// AutoRotation with only the two landscape flags enabled lets the screen follow the device
	/// between landscape left and right while never entering portrait.
	/// </summary>
	void Start()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
	}
	
	/// <summary>
	/// Gate used by most handlers: input is ignored until the BootFrame location instance reports
	/// IsLocationReady.
	/// </summary>
	protected override bool IsActive()
	{
		return LocationEntityBase<BootFrame>.getInstance().IsLocationReady;
	}

	void SetLabel_Version()
	{
		// Reads from the first UILabel found under this object, as the other label handlers do.
		var label = this.gameObject.GetComponentInChildren<UILabel>();
		label.text = string.Format("Version {0}  Copyright {1}",
			LoaderSetting.instance.bundleVersion, LoaderSetting.instance.COPYRIGHT_STRING);
	}

	void SetLabel_UserId()
	{
		// The label is written only when an owner profile is loaded; otherwise it keeps its
		// current text.
		if (ParameterUserProfile.OwnerProfile != null)
		{
			var label = this.gameObject.GetComponentInChildren<UILabel>();
			label.text = string.Format("ID:{0}", ParameterUserProfile.OwnerProfile.userUidD12);
		}
	}

	void Event_The_Touch_Screen()
	{
		if( !IsActive() )
		{
			return;
		}

		Event_The_Touch_Screen_Static();
		// Only this component is destroyed after the transition is queued, so a second touch
		// cannot queue it again while the GameObject remains.
		UnityEngine.Object.Destroy (this);
	}

	/// <summary>
	/// Queues a login check and decides the destination in advance. If a saved ADV part exists,
	/// both the tutorial step and the execute step resume that sequence; otherwise the tutorial
	/// step plays the opening and execute_action is left unset.
	/// </summary>
	public static void Event_The_Touch_Screen_Static()
	{
		Savedata_VSequence adv;
		// The out value adv is captured by the lambdas below and read only when they run.
		var isAdv = LLState_VSequence.isADVPart(out adv);

		var state = new LLState_LoginCheck(LLState_LoginCheck.ProcessMode.None);
		state.step_tutorial = new Action(
			() =>
			{
				if(isAdv){
					BackGroundFrame.next_state = new LLState_VSequence(adv);
				}else{
					Debug.Log("call opening...");
					BackGroundFrame.next_state = new LLState_Opening();
				}
			}
			);
		if(isAdv){
		state.execute_action = new Action(
			() =>
			{
				BackGroundFrame.next_state = new LLState_VSequence(adv);
			}
			);
		}
		BackGroundFrame.next_state = state;
	}

	void Event_Select_CreateAccount()
	{
		if( !IsActive() )
		{
			return;
		}

		// A reset is refused until the boot-time background asset bundle load has finished; a
		// debug notice is shown instead.
		if (!AssetBundleDLFromXML.IsOnBootIsLoaded)
		{
			DialogController.setActive(
				"info,[debug]裏読みアセットバンドルの終了までお待ちください,はい".Split(','),
				() => {
					DialogController.setActive(false);
				});
			return;
		}

		// The dialog text and buttons come from a comma-separated message. The first action
		// confirms the reset and the second just closes the dialog.
		DialogController.setActive(
			Messages.get(
				LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_BootFrame.Event_Select_CreateAccount").Split(','),
			() => {
				// The loader flags are set before accounts, the bundle cache and the saved asset
				// bundle settings are deleted. CleanCache is passed to the closing setActive call
				// as its callback rather than called here.
				LoaderSetting.SkipBootFrame = true;
				LoaderSetting.SET_USE_ACCOUNT_MEMORY = false;

				AssetBundleCacheIO.ClearNow(true);
				Account.DeleteAll();
				SaveGameList<ABSettingFormat, ABSettingSaveJsonData>.Delete();

                DialogController.setActive(false, new Action(() =>
                {
                    UtilityAssetBundleLoading.CleanCache();
                }));
			},
			() => {
				DialogController.setActive(false);
			});
	}

	void Event_Select_ConsoleView()
	{
		if( !IsActive() )
		{
			return;
		}
		
		// Each press flips Disp and enables the component to match, with editing on and 30 rows.
		// Nothing happens if no DebugLogManager exists.
		if(DebugLogManager.Instance!=null)
		{
			DebugLogManager.Instance.edit = true;
			DebugLogManager.Instance.Row=30;
			DebugLogManager.Instance.Disp = !DebugLogManager.Instance.Disp;
			DebugLogManager.Instance.enabled = DebugLogManager.Instance.Disp;
		}
	}

	void Event_Select_LogView()
	{
		if( !IsActive() )
		{
			return;
		}
		
		// Flips LogExceptionView visibility, but only when that system instance exists.
		if(SystemBase<LogExceptionView>.Instance != null)
		{
			SystemBase<LogExceptionView>.Instance.isActive = !SystemBase<LogExceptionView>.Instance.isActive;
		}
	}

	void Event_Select_SystemInfoView()
	{
		// Cycles the info overlay. While any flag is on, each press clears the first one still
		// set, in the order LoadingMessage, DiskInfo, MemoryInfo, FrameRate. When all four are
		// off, one press turns them all on. For example, starting from all on, four presses clear
		// them one by one and the fifth restores all four.
		if (LoaderSetting.instance.mIMainframeUpdateTask.LoadingMessage)
		{
			LoaderSetting.instance.mIMainframeUpdateTask.LoadingMessage = false;
		}else
		if (LoaderSetting.instance.mIMainframeUpdateTask.DiskInfo)
		{
			LoaderSetting.instance.mIMainframeUpdateTask.DiskInfo = false;
		}else
		if (LoaderSetting.instance.mIMainframeUpdateTask.MemoryInfo)
		{
			LoaderSetting.instance.mIMainframeUpdateTask.MemoryInfo = false;
		}else
		if (LoaderSetting.instance.mIMainframeUpdateTask.FrameRate)
		{
			LoaderSetting.instance.mIMainframeUpdateTask.FrameRate = false;
		}else
		{
			LoaderSetting.instance.mIMainframeUpdateTask.FrameRate = true;
			LoaderSetting.instance.mIMainframeUpdateTask.MemoryInfo = true;
			LoaderSetting.instance.mIMainframeUpdateTask.DiskInfo = true;
			LoaderSetting.instance.mIMainframeUpdateTask.LoadingMessage = true;
		}
	}
	
    void Event_Select_TutorialClear() 
	{
		if( !IsActive() )
		{
			return;
		}

		// Only shows a debug notice that the feature is unavailable.
		DialogController.setActive(
			"info,[debug]現在この機能は使えません,はい".Split(','),
			() => {
				DialogController.setActive(false);
			});
	}

	void Event_The_Touch_AccountTransfer()
	{
		// Account transfer is layered as an additive state over the boot frame, and the common
		// window sound is played with it.
		BackGroundFrame.additive_state = new LLState_Takeover();
		SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_Window.ToString(), Singleton<AudioManager_DefineSetting>.GetInstance().assetBundleCmn);
	}

	void Event_Select_DonwnloadAll()
	{
		DialogController.setActive(
			Messages.get(
				LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_BootFrame.Event_Select_DonwnloadAll").Split(','),
			() => {
				// The hidden-loader list is cleared before the wait starts, and this component is
				// added back to it once the completion callback has run.
				LoadBase.isLoadingObjectHiddenList.Clear ();
				var callback = new Action(()=>{
					Debug.Log("finish Event_Select_DonwnloadAll");
					LoadBase.Reset();
					this.Event_Select_DonwnloadAll_Finish();
					LoadBase.isLoadingObjectHiddenList.Add (this);
				});
				// Kept in the field as well as queued, because the finish handler must remove this
				// exact instance.
				state_AssetBundleWaiting = new LLState_AssetBundleWaiting( callback, null, true );
				BackGroundFrame.additive_state = state_AssetBundleWaiting;

				DialogController.setActive(false);
			},
			() => {
				DialogController.setActive(false);
			});
	}

	void Event_Select_DonwnloadAll_Finish()
	{
		// Depends on state_AssetBundleWaiting having been set by Event_Select_DonwnloadAll. The
		// waiting state is removed before the completion message is shown.
		LocationEntityBase<BackGroundFrame>.RemoveLocation(state_AssetBundleWaiting);

		DialogController.setActive(
			Messages.get(
				LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_BootFrame.Event_Select_DonwnloadAll_Finish").Split(','),
			() => {
				DialogController.setActive(false);
			});
	}

	/// <summary>
	/// テスト用 アセットバンドルのロード
	/// </summary>
	void Event_Load_AssetBundle( VALVORIASendMessageTelegram args )
	{
	}
	
	void Event_Select_Webview_Input()
	{
		// The trimmed text of the first child UIInput becomes the banner sub-category.
		var label = this.gameObject.GetComponentInChildren<UIInput>();
		Event_Select_Webview( label.value.Trim() );
	}

	void Event_Select_Webview( string target )
	{
		BannerList bannerTelegram = new BannerList
		{
			SubCategory = target
		};

		var additiveState = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_WebPageBanner>();
		
		// Only one web banner state is attached at a time; a request made while one exists is
		// ignored.
		if(additiveState == null)
		{
			BackGroundFrame.additive_state = new LLState_WebPageBanner(bannerTelegram);
		}
	}

	void Event_Select_Call_LLState_AssetBundleViewer()
	{
		if( !IsActive() )
		{
			return;
		}

		// The viewer is reached only after the asset-bundle wait invokes this callback; the sound
		// player shortcut below follows the same pattern.
		var callback = new Action(
			() =>
			{
				BackGroundFrame.next_state = new LLState_AssetBundleViewer();
			}
			);

		BackGroundFrame.next_state = new LLState_AssetBundleWaiting( callback, null, false );
	}

	void Event_Select_Call_LLState_BattleViewerSelect()
	{
		if( !IsActive() )
		{
			return;
		}

		BackGroundFrame.next_state = new LLState_BattleViewerSelect();
	}


	void Event_Select_Call_LLState_VSequence(){
		if (!IsActive())
		{
			return;
		}

		// Login runs first, and on success execute_locationAction moves to the sequence viewer and
		// the loading tips are cleared.
		var state = new LLState_LoginCheck(LLState_LoginCheck.ProcessMode.None);
		state.execute_action = new Action(
			() =>
			{
				LLState_LoginCheck.execute_locationAction(
					new Action(
						() => BackGroundFrame.next_state = new LLState_VSequenceViewer()));
				LoadBase.isLoadingTipsClear();
			});
		BackGroundFrame.additive_state = state;
	}

	void Event_Select_Call_LLState_SoundPlayer()
	{
		if( !IsActive() )
		{
			return;
		}

		var callback = new Action(
			() =>
			{
				BackGroundFrame.next_state = new LLState_SoundPlayer();
			}
			);

		BackGroundFrame.next_state = new LLState_AssetBundleWaiting( callback, null, false );
	}

	void Event_Load_Stage_Shortcut()
	{
		var label = this.GetComponentInChildren<UILabel>();
		// Splits on ASCII and Japanese punctuation and on spaces, the same set that
		// Event_Load_Stage_Input uses for its text field.
		var ipt = label.text.Split (new char[] { ',', '.', '/', '*', '-', ' ', '、', '。' });
		Event_Load_Stage_Execute (ipt);
	}

	void Event_Load_Stage_Input()
	{
		var label = this.gameObject.GetComponentInChildren<UIInput>();
		var ipt = label.value.Split (new char[]{ ',', '.', '/', '*', '-', ' ', '、', '。' });
		Event_Load_Stage_Execute (ipt);
	}

	void Event_Load_Stage_Execute(string[] ipt)
	{
		// Needs map, part and quest, plus an optional level that defaults to 1. TryParse leaves 0
		// for an unparsable field, and negative values become 1 in the telegram, so "2,-3,x" loads
		// map 2, part 1, quest 0, level 1. An unparsable fourth field gives level 0, not 1.
		if( ipt.Length >= 3 )
		{
			int p1,p2,p3;
			int.TryParse( ipt[0].Trim(),out p1 );
			int.TryParse( ipt[1].Trim(),out p2 );
			int.TryParse( ipt[2].Trim(),out p3 );
			int p4 = 1;
			if( ipt.Length > 3 )
			{
				int.TryParse( ipt[3].Trim(),out p4 );
			}

			Debug.Log( "goto {0}, {1}, {2} level:{3}", p1, p2, p3, p4 );

			// The same key switches the loading indicator on before login and off in the callback,
			// so the two calls pair up.
			string loaderhundle = "APEvent_BootFrame.Event_Load_Stage_Execute";
			var callback = new Action(
				() =>
				{
					LoadBase.isLoading( false, loaderhundle );

					QuestCheckTelegram telegram = new QuestCheckTelegram
					{
						mapid = p1 < 0 ? 1 : p1,
						partid = p2 < 0 ? 1 : p2,
						questid = p3 < 0 ? 1 : p3,
						quest_level = p4 < 0 ? 1 : p4,
						freeDeck = DevelopPlayerSettings.instance.battleViewerSetting.entries,
						isBattleViewer = true
					};

					BackGroundFrame.next_state = new LLState_Quest( telegram );
				}
				);
			
			// A stage jump needs an existing account that has finished the tutorial. Otherwise an
			// error dialog is shown before any loading indicator starts.
			if(!Account.isAccount || Account.IsTutorial)
			{
				DialogController.setActive(
					new string[]{"エラー","ユーザーアカウントを作成してチュートリアルを終了してください\n\nデバッグモード時には、タイトル画面下にチュートリアルクリアボタンを選択してください","OK"},
					()=>{
						DialogController.setActive(false);
						});
				return;
			}

			LoadBase.isLoading( true, loaderhundle );

			var state = new LLState_LoginCheck(LLState_LoginCheck.ProcessMode.None);
			state.execute_action = new Action(
				()=>
				{
					LLState_LoginCheck.execute_locationAction(callback);
					LoadBase.isLoadingTipsClear();
				}
			);
			BackGroundFrame.additive_state = state;
		}else{
			Debug.LogWarning("入力フォーマットが正しくありません。\n1,1,1　の形式で３つの値が必要です");
		}
	}

	/// <summary>
	/// button APEvent_BootFrame.Event_Select_playOpening
	/// </summary>
	void Event_Select_playOpening()
	{
		Event_Select_playOpening_Static(this);
	}
	/// <summary>
	/// Shows a loading indicator, loads the tutorial assets on the given MonoBehaviour's coroutine,
	/// then plays the opening. When the movie ends, it goes to the lobby with lobby_state if one
	/// was given, or otherwise to a fresh boot frame. The loading key is built from the instance's
	/// string form, so the start and stop calls match.
	/// </summary>
	public static void Event_Select_playOpening_Static(MonoBehaviour instance, Type lobby_state=null)
	{
		LoadBase.isLoading( true, instance + "@Event_Select_playOpening_Static" );
		instance.StartCoroutine(LLState_BootFrame.loadTutorialAsset( delegate{
			LoadBase.isLoading( false, instance + "@Event_Select_playOpening_Static" );
			var opening_data = new LLState_Opening();
			opening_data.OnMovieFinished = new Action(
				() =>
				{
					if( lobby_state != null )
					{
						BackGroundFrame.next_state = new LLState_Lobby( lobby_state, new Action( () => { } ) );
					}
					else
					{
						BackGroundFrame.next_state = new LLState_BootFrame(true);
					}
				}
			);
			BackGroundFrame.next_state = opening_data;
		}));
	}

	/// <summary>
	/// button APEvent_BootFrame.Attach_Event_Select_Debugmode_Swtich
	/// </summary>
	void Attach_Event_Select_Debugmode_Swtich()
	{
		this.gameObject.GetComponentInChildren<UILabel>().text = string.Format ("Debug: {0}", Debug.isLogView);
	}

	/// <summary>
	/// デバッグモードの有効無効切替
	/// </summary>
	void Event_Select_Debugmode_Swtich()
	{
		// Switches debug mode as a pair: prefab debug level 999 with log view on, or level 0 with
		// log view off. Both refresh methods then write the same first child UILabel, so the
		// "Debug:" text written last is what remains visible.
		if (LoaderSetting.instance.Debug_LoadPrefab_Level > 0){
			LoaderSetting.instance.Debug_LoadPrefab_Level = 0;
			Debug.isLogView = false;
		}else{
			LoaderSetting.instance.Debug_LoadPrefab_Level = 999;
			Debug.isLogView = true;
		}
		Attach_Event_Select_LogHidden();
		Attach_Event_Select_Debugmode_Swtich ();
	}

	void Attach_Event_Select_LogHidden()
	{
		this.gameObject.GetComponentInChildren<UILabel>().text = string.Format ("Log: {0}", Debug.isLogView);
	}

	void Event_Select_LogHidden()
	{
        // Flips only the log view and leaves the prefab debug level unchanged.
        Debug.isLogView = !Debug.isLogView;
        this.gameObject.GetComponentInChildren<UILabel>().text = string.Format("Log: {0}", Debug.isLogView);

    }
	
	/// <summary>
	/// button APEvent_BootFrame.Event_Select_ClearCacheing
	/// </summary>
	void Event_Select_ClearCacheing()
	{
		if (!this.IsActive())
		{
			return;
		}
		
		// Cache clearing waits for the boot-time bundle load, like the account reset above.
		if (!AssetBundleDLFromXML.IsOnBootIsLoaded)
		{
			DialogController.setActive(
				"info,しばらくお待ちください,OK".Split(','),
				() =>
				{
					DialogController.setActive(false);
				});
			return;
		}
		
		DialogController.setActive(
			Messages.get(
				LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_BootFrame.Event_Select_ClearCacheing").Split(','),
			() => {
                DialogController.setActive(false, new Action(() =>
                {
                    UtilityAssetBundleLoading.CleanCache();
                }));
			},
			() => {
				DialogController.setActive(false);
			});
	}
	
	
	void Event_Select_ThreadDebug1()
	{
		// Thread test: the previous USE_THREAD_ACTION value is saved and forced on, the job sets
		// item, and the finalize callback restores the saved value.
		var t = LoaderSetting.instance.USE_THREAD_ACTION;
		LoaderSetting.instance.USE_THREAD_ACTION = true;
		Debug.Log ("1.Event_Select_ThreadDebug1 . USE_THREAD_ACTION: {0}", LoaderSetting.instance.USE_THREAD_ACTION);
		ThreadAction.ThreadResult thread_result = new ThreadAction.ThreadResult ("test");
		thread_result.job = new Action ( () => {
			thread_result.item = true;
		});
		Action<byte[]> finalize_action = new Action<byte[]>((byte[] b)=> {
			LoaderSetting.instance.USE_THREAD_ACTION = t;
		});
		ThreadAction.StartCoroutineAsync<byte[]>( thread_result.job
		                                         , finalize_action
		                                         , ref thread_result);
		base.StartCoroutine ( checkThread("thread1", thread_result ) );
		
	}
	void Event_Select_ThreadDebug2()
	{
		bool pre = LoaderSetting.instance.USE_THREAD_ACTION;
		LoaderSetting.instance.USE_THREAD_ACTION = true;
		Debug.Log ("1. Event_Select_ThreadDebug2 . USE_THREAD_ACTION: {0}", LoaderSetting.instance.USE_THREAD_ACTION);
		ThreadAction.ThreadResult thread_result = new ThreadAction.ThreadResult ("test");
		Action<byte[]> finalize_action = new Action<byte[]>((byte[] b)=> {
			LoaderSetting.instance.USE_THREAD_ACTION = pre;
		});
		// Same test as above, but the work is an enumerator that yields three times instead of a
		// plain job.
		ThreadAction.StartCoroutineAsync<byte[]>( threadDebugEnumerator()
		                                         , finalize_action
		                                         , ref thread_result );
		
		base.StartCoroutine ( checkThread("thread2", thread_result ) );
		
	}
	
	private IEnumerator threadDebugEnumerator () {
		
		yield return true;
		yield return true;
		yield return true;
	}
	
	private IEnumerator checkThread(string mode, ThreadAction.ThreadResult thread_result)
	{
		Debug.Log (" 2. thread.start : {0}", mode);
		// Keeps yielding one frame while loopthread.Next() returns true. Its predicate is that the
		// thread result has not loaded yet. The final log shows the flag value at that point.
		var loopthread = new TryLoop ().setMethod (() => {	return !thread_result.isLoaded;   });
		while (loopthread.Next ()) {
			yield return true;
		}
		Debug.Log ("  3. thread.finish : {0}, {1}", mode, LoaderSetting.instance.USE_THREAD_ACTION);
		
	}

	void Event_Select_BackupId() 
	{
		// The dialog content splits into title, message and button text. The button's action
		// destroys the component added here, so the backup id overlay is removed when the dialog
		// closes through that button.
		var mono = this.gameObject.AddComponent<DebugViewBackupid> ();
		var contents = string.Format ("debug@バックアップID取得,前面に表示された黒テキストBOXをタップして、\nbackup_idテキストをcopy&pasteしてください,OK").Split (',');

		var methods = new Dictionary<DialogController.selector, DialogController.Customize> () {
			{ DialogController.selector.third, new DialogController.Customize {
					text = contents [2],
					action = new Action ( () => {
						UnityEngine.Object.Destroy(mono);
						DialogController.setActive(false);
					})
				}}
		};

		DialogController.setActive (contents, methods, DialogRequestManager.Request.RequestType.message);
	}


	void Event_Select_ShadermaximumLOD(){
		Event_Select_ShadermaximumLOD (this.gameObject);
	}

	public static void Event_Select_ShadermaximumLOD(GameObject target)
	{
		// Toggles the global shader LOD: 450 becomes 9999, and any other value becomes 450. The
		// label then shows the new value.
		var able = Shader.globalMaximumLOD == 450 ? true : false;
		Shader.globalMaximumLOD = !able ? 450 : 9999;
		target.GetComponentInChildren<UILabel> ().text = string.Format ("sLOD: {0}", Shader.globalMaximumLOD);
	}

	void Event_Select_SetResolution()
	{
		var label = this.transform.GetComponentInChildren<UILabel> ();
		// The label must hold four comma-separated integers: width, height, a fullscreen flag (>0
		// means fullscreen) and refresh rate, for example "1280,720,0,60". int.Parse throws on a
		// non-integer field, and fewer than four fields index past the array.
		var v = label.text.Split (',')                 //parse value to int[]
			.Select (cc => int.Parse (cc)).ToArray ();
		Screen.SetResolution (v [0], v [1], v [2] > 0, v [3]);
	}

	void Event_Select_SetResolutionPreset()
	{
		// Advances ScreenResolution to its next preset, then reports the index, LOD, target size
		// and rect. The text is built as title, body and button and then split on commas.
		var next = SystemBase<ScreenResolution>.Instance.SetNextMode();
		var contents = string.Format ("debug@," +
		           "ScreenResolution.SetNextMode ! \n\n\n" +
		           "current setting index of ... {0}\n" +
		           "maximumLOD: {1}\n" +
		           "screen width: {2}\n" +
		           "screen height: {3}\n" +
		           "rect: w.{4} h.{5} \n" +
		           ",OK", SystemBase<ScreenResolution>.Instance.current
		             , next.maximumLOD, next.towidth, next.toheight, next.rect.width, next.rect.height).Split (',');

		var methods = new Dictionary<DialogController.selector, DialogController.Customize> () {
			{ DialogController.selector.third, new DialogController.Customize {
					text = contents [2],
					action = new Action ( () => {
						DialogController.setActive(false);
					})
				}}
		};
		DialogController.setActive (contents, methods, DialogRequestManager.Request.RequestType.message);
	}

	void Event_Jump_Page()
	{
		// Opens the inquiry page from the Android URL message.
		var url = this.GetUrl_Android ();
		Application.OpenURL (url);
	}

	/// <summary>
	/// Each URL getter reads a platform-keyed message through the BackGroundFrame transform.
	/// </summary>
	string GetUrl_iPhone() { return Messages.get (LocationEntityBase<BackGroundFrame>.getInstance ().transform, "APEvent_Lobby_OtherInquiry.GetUrl_iPhone"); }
	string GetUrl_Android() { return Messages.get (LocationEntityBase<BackGroundFrame>.getInstance ().transform, "APEvent_Lobby_OtherInquiry.GetUrl_Android"); }
	string GetUrl_Common() { return Messages.get (LocationEntityBase<BackGroundFrame>.getInstance ().transform, "APEvent_Lobby_OtherInquiry.GetUrl_Common"); }

}

/// <summary>
/// Reads the backup id once in Awake from the login parameters. OnGUI draws it in a text area
/// starting a third of the way in and sized half the screen; on 1920x1080 that is at (640,360) and
/// 960x540.
/// </summary>
public class DebugViewBackupid : MonoBehaviour
{
	public string backupid;
	void Awake()
	{
		backupid = new NlibAccountPostParameter ().LoginParameter ()["backup_id"].ToString ();
	}
	void OnGUI()
	{
		// Nothing is drawn while the id is empty.
		if (!string.IsNullOrEmpty (backupid)) {
			GUILayout.BeginArea (new Rect(Screen.width / 3, Screen.height / 3, Screen.width / 2, Screen.height / 2));
			GUILayout.TextArea (backupid);
			GUILayout.EndArea ();
		}
	}
}
