/*
 * A MonoBehaviour that creates the shared Debug window in Awake, draws every DebugLog window in
 * OnGUI, and lets the inspector edit one window at a time. changeIdx picks a window by list
 * position, and its settings are mirrored into the public fields. Turning on edit hides all
 * windows, keeping their visibility in each window's saved state, then shows only the selected
 * one. Inspector changes are compared each Update and written back by Id. Turning edit off
 * restores every window's saved visibility.
 */
using UnityEngine;



// Debuglog管理
public class DebugLogManager : MonoBehaviour
{
	[Header("<< Debuglog 操作 >>")]
	public bool edit = false;

	bool oldEdit = false;
	
	public int changeIdx = 0;
	int oldIdx = 0;
	
	public string Title = "";
	public float Width = 0;
	
	public int Row = 0;

	public bool Disp = false;
	public bool Wrn = false;
	public bool Err = false;


	DebugLog Logdisplay = null;


    public static DebugLogManager Instance;
	
	// --------------------------------------------------
	// public
	// --------------------------------------------------
	
	// コンストラクタ
	public DebugLogManager()
	{
	}

	// --------------------------------------------------
	// private
	// --------------------------------------------------
	
	// 必要なパラメータを表示の為にゲット
	void getDebuglog(bool tmp=false)
	{
		// With tmp set, the selected window's saved visibility is applied to it and copied into
		// Disp, rather than its current isDisp.
		Logdisplay = DebugLog.GetIndex(changeIdx);
		
		Title = Logdisplay.vTitle;
		Width = Logdisplay.vWidth;
		Row   = Logdisplay.vRowMax;
		
		Wrn = Logdisplay.isWrn;
		Err = Logdisplay.isErr;
		if(tmp == true) {
			var disp = Logdisplay.getDispTmp();
			DebugLog.SetDispInspector(Logdisplay.getId(), disp, Wrn, Err);
			Disp = disp;
		}
		else {
			Disp = Logdisplay.isDisp;
		}
		
		oldIdx = changeIdx;
	}
	
	// WindowのインスタンスとGUIからのパラメータを比較
	bool tstDebuglog()
	{
		bool ret = false;
		
		// Title is not compared or written back, so editing it in the inspector has no effect on
		// the window.
		if(Disp != Logdisplay.isDisp) {
			ret = true;
		}
		
		if(Wrn != Logdisplay.isWrn) {
			ret = true;
		}

		if(Err != Logdisplay.isErr) {
			ret = true;
		}

		if(Width != Logdisplay.vWidth) {
			ret = true;
		}

			
		if(Row != Logdisplay.vRowMax) {
			ret = true;
		}

		return ret;
	}
	
	void Awake()
	{
		Instance = this;
		
		// デバッグ初期化
		changeIdx = 0;
		Logdisplay = null;
		// Creates the shared window, with room for 1000 messages, before getDebuglog reads list
		// position 0.
		Debug.InitLogWindow(1000, false);
		getDebuglog();		// 処理順番がある為再度取得
		
		oldEdit = edit;
	}

    // Update is called once per frame
	void Update()
	{
		// 編集モードの切替検知
		if(oldEdit != edit) {
			oldEdit = edit;
			// Entering edit mode hides every window after saving its state. Leaving it first
			// stores the selected window's edited isDisp as its saved state, so the restore keeps
			// the inspector's choice.
			if(edit == true) {
				getDebuglog();		// 初回分のみ
				// 全ウィンドウを非表示
				DebugLog.SetWindowAllDispTmpEnable(false);
			}
			else {
				// 編集モードを抜けたら一時保存分を反映
				Logdisplay.updateDispTmp();		// 一時保存更新前
				// 全ウィンドウを一時保存から反映
				DebugLog.SetWindowAllDispTmpEnable(true);
			}
		}
		
		// 編集モードの時は常にチェック
		if(edit == true) {
			// 表示対象が変わったら GUIパラメータを取得
			if(oldIdx != changeIdx) {
				// Switching selection while editing hides the previous window, keeping its current
				// visibility as its saved state. The newly selected window is then shown according
				// to its own saved state.
				Logdisplay.updateDispTmp();		// 一時保存更新前
				Logdisplay.isDisp = false;
				getDebuglog(true);	// 一時保存
			}
			
			// Inspectorから変更したら対象DebugLogにパラメータを適応させる
			if(tstDebuglog() == true) {
				// Writes the inspector values to the selected window by Id, rereads them, and
				// recomputes its rect.
				DebugLog.SetDispInspector(Logdisplay.getId(), Disp, Wrn, Err);
				DebugLog.SetWidthRowInspector(Logdisplay.getId(), Width, Row);
				
				getDebuglog();
				Logdisplay.UpdateWindow();
			}
		}
		else {
			// 表示対象が変わったら GUIパラメータを取得
			if(oldIdx != changeIdx) {
				getDebuglog(true);
			}
		}
	}
	
	void OnValidate()
	{
		if(DebugLog.Count() > 0 && Logdisplay != null) {
			// Clamps only once a window is loaded: the index to the list range, the width to
			// 76..1024 and the rows to 1..1024.
			changeIdx = Mathf.Clamp(changeIdx, 0, DebugLog.Count()-1);
			Width     = Mathf.Clamp(Width, DebugLog.vWindowW, 1024);
			Row       = Mathf.Clamp(Row, 1, 1024);
		}
	}
	
	// デバッグ用Windowの描画
    void OnGUI()
	{
		DebugLog.GuiLogWindowAll();

		// 編集中デバッグダイアログが非表示の場合は代わりのボックスを表示
		if(edit == true) {
			if(Logdisplay != null) {
				// While editing, a box in the window's rect stands in for a hidden window, so its
				// position stays visible.
				if(Logdisplay.getValid() == true && Logdisplay.isDisp == false) {
					GUI.Box(Logdisplay.getWinRect(), Logdisplay.vTitle);
				}
			}
		}
	}
}
