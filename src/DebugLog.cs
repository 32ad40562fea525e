/*
 * Draws movable, minimizable IMGUI log windows that each keep a bounded queue of messages tagged
 * normal, warning or error. Windows made with Construct join a static list sorted by Id when
 * InitLogWindow or InitLogWindowId runs, which happens only in a debug build. Static helpers find
 * a window by Id, title or list position to push text or change settings. GuiLogWindowAll must be
 * called from OnGUI, and it draws each window through DrawWindow and RenderLog. Per-level line
 * counters track the queue contents and are used to size the scroll area. Pushing and rendering
 * lock the queue.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class DebugLog
{
	// ログ
	// 追加する順番をIDによって固定する為別にリスト構造を用意する
	private static List<DebugLog> _list = null;
	/// <summary>
	/// The window ID passed to GUI.Window is Id plus this base, so a window with Id 3 draws as GUI
	/// window 4099.
	/// </summary>
	private static int _idBase = 4096;	// GUI.Windowに渡すIDが外と被らないようにする為のベース
	/// <summary>
	/// This is the next Id that InitLogWindow hands out. It starts at 1, so Id 0 stays free for the
	/// shared "Debuglog" window made through InitLogWindowId.
	/// </summary>
	private static int _id = 1;
	/// <summary>
	/// This is the minimum window width, and also the width of a minimized window and of its
	/// tooltip box.
	/// </summary>
	public static float vWindowW = 76f;

    /// <summary>
    /// Only Construct sets this flag, and Add refuses any instance without it.
    /// </summary>
    private bool isConstruct = false;
	private bool isList = false;
	private bool isValid = false;
	
	private int Id = -1;
	
	/// <summary>
	/// Entries are stored in pairs: an int level (1 warning, 2 error, anything else normal), then
	/// the message string. Count is therefore twice the number of messages.
	/// </summary>
	private System.Collections.Queue logQueue;
	private int  iNumLog = 0;  // ログの最大数
	/// <summary>
	/// These counters hold line counts, not message counts; a message "a\nb" adds 2.
	/// </summary>
	private int  iLogNor = 0;  // 通常ログの行数
	private int  iLogWrn = 0;  // ワーニングログの行数
	private int  iLogErr = 0;  // エラーログの行数
	
	private Rect winRect = new Rect(0f, 0f, 100f, 100f);
	
	// Debugログ 
	// 初期設定は変数を変更しない
	private bool isDispTmp = false;	// 一時保存
	public bool isDisp = true;		// 表示フラグ
	public bool isWrn = true;		// ワーニング表示フラグ
	public bool isErr = true;		// エラー表示フラグ
	
	// GUIボックスなど
	private float	vTitleH = 16f;		// タイトル高さ
	private float	vWindowH = 8f;		// ウィンドウボックス内の補正高さ
	private float	vTextW = 10f;		// ログ1行の横サイズ補正値
	private float	vTextHOrg = 21f;	// ログ1行の縦サイズ初期値
	private float	vTextH = 16f;		// ログ1行の縦サイズ
	private float	vScrWH = 16f;		// スクロールバーサイズ

	private float maxLength;					// ウィンドウ内に描画する文の最大長さ
	private Vector2 scrollPosition = Vector2.zero;	// スクロールバー位置
	private bool lockPos = true;
	private bool horScrollbar = false;

	private bool toggleMin = false;	// Window最小化状態保持
	private bool toggleNor = true;	// 通常表示 ON/OFF
	private bool tooltip = false;	// TitleのTooltip

	public string vTitle = "";	// Window Title
	public float vWidth = 0;	// Window Width
	public int   vRowMax = 0;	// Window Row


    static private void Add(DebugLog val)
	{
		// インスタンス作成時 リストに加える
        if(val.isConstruct == true && _list != null) {
			// The list is re-sorted on every insert, so iteration, GetIndex and drawing follow
			// ascending Id whatever order the windows were initialised in.
			lock(_list) {
				_list.Add(val);
				val.isList = true;
                
				_list.Sort(delegate(DebugLog a, DebugLog b) {
					return a.Id - b.Id;
				});
			}
		}
	}

    /// <summary>
    /// Creates the shared list on first use. The instance is not registered yet; Add runs later,
    /// inside the first Init call.
    /// </summary>
    static public DebugLog Construct()
	{
		if(_list == null) {
	        _list = new List<DebugLog>();
		}

		var instance = new DebugLog();
		instance.isConstruct = true;
		return instance; 
	}

	static public void Remove(DebugLog val)
	{
		// リストから消す
		if(val.isList == true && _list != null) {
			lock(_list) {
				_list.Remove(val);
				val.isList = false;
			}
		}
	}

	static public void Remove(int id)
	{
		// ID指定
		if(_list != null) {
			lock(_list) {
				// Only the first window with a matching Id is removed.
				foreach(DebugLog val in _list) {
					if(val.getId() == id) {
						Remove(val);
						break;
					}
				}
			}
		}
	}

	static public void Remove(string title)
	{
		// Title名指定
		if(_list != null) {
			lock(_list) {
				foreach(DebugLog val in _list) {
					// Titles are compared with string.CompareTo, and only the first match is
					// removed.
					if(val.vTitle.CompareTo(title) == 0) {
						Remove(val);
						break;
					}
				}
			}
		}
	}



	static public int Count()
	{
		if(_list == null) {return 0;}
		return _list.Count;
	}

	// Inspector上からのパラメータを反映
	static public void SetDispInspector(int id, bool disp, bool wrn, bool err)
	{
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.getId() == id)
					{
						// The fields are written directly; the window's rect is not recalculated
						// here.
						val.isDisp = disp;
						val.isWrn = wrn;
						val.isErr = err;
						break;
					}
				}
			}
		}
	}

	// Inspector上からのパラメータを反映
	static public void SetWidthRowInspector(int id, float width, int row)
	{
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.getId() == id)
					{
						// Width and row are stored without the minimums that setLogWindow
						// enforces.
						val.vWidth = width;
						val.vRowMax = row;
						break;
					}
				}
			}
		}
	}

	// 全デバッグウィンドウの表示を切り替える（一時保存してON/OFF）
	static public void SetWindowAllDispTmpEnable(bool enable)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					// With false, each window saves its isDisp into isDispTmp and hides. With
					// true, each window restores that saved value, so a false call must come first
					// for the restore to mean anything.
					val.setDispTmp(enable);
				}
			}
		}
	}


	// 全デバッグウィンドウの表示を反転させる
	static public void SwitchWindowAllDispEnable()
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.isDisp == true)
					{
						val.isDisp = false;
					}
					else
					{
						val.isDisp = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks the Id-sorted list, so idx is a position, not an Id. Returns null for a negative or
	/// too large idx, or when there is no list.
	/// </summary>
	static public DebugLog GetIndex(int idx)
	{
		if(_list != null) {
			int cnt = 0;
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(cnt == idx)
					{
						return val;
					}
					cnt++;
				}
			}
		}
		
		return null;
	}

    static public void IdPushLog(int id, string str, bool console=false)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			// Text goes to the first window whose Id matches; if none matches, the text is
			// dropped.
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.getId() == id)
					{
						val.PushLog(str, console);
						break;
					}
				}
			}
		}
	}

    static public void IdPushWrnLog(int id, string str, bool console=false)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.getId() == id)
					{
						val.PushWrnLog(str, console);
						break;
					}
				}
			}
		}
	}

    static public void IdPushErrLog(int id, string str, bool console=false)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.getId() == id)
					{
						val.PushErrLog(str, console);
						break;
					}
				}
			}
		}
	}


    static public void TitlePushLog(string title, string str, bool console=false)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.vTitle.CompareTo(title) == 0)
					{
						val.PushLog(str, console);
						break;
					}
				}
			}
		}
	}

    static public void TitlePushWrnLog(string title, string str, bool console=false)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.vTitle.CompareTo(title) == 0)
					{
						val.PushWrnLog(str, console);
						break;
					}
				}
			}
		}
	}

    static public void TitlePushErrLog(string title, string str, bool console=false)
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					if(val.vTitle.CompareTo(title) == 0)
					{
						val.PushErrLog(str, console);
						break;
					}
				}
			}
		}
	}

	// WindowLogGUI.OnGUIを描画
	static public void GuiLogWindowAll()
	{
		// 追加されたWindowの数だけ回る
		if(_list != null) {
			lock(_list)
			{
				foreach(var val in _list)
				{
					// Each window draws through GUI.Window, so this must run during OnGUI.
					val.GuiLogWindow();
				}
			}
		}
	}

	~DebugLog ()
	{
		// デストラクタ
		Remove(this);
	}


	private void setValid()
	{
		// isValid is set again on every Init call, from isDebugBuild at that moment.
		isValid = false;
		if(Debug.isDebugBuild == true) {
			isValid = true;
		}
	}
	
	// Debugログ
	private void setLogWindow(string title, int num, int row, int width, bool min)
	{
		vTitle = title;
		iNumLog = num;
		
		iLogNor = 0;
		iLogWrn = 0;
		iLogErr = 0;
		
		toggleMin = min;
		if(toggleMin == true) {isDisp = true;}	// 最小化時はONにしておく
		
		if(width < (int)vWindowW) {
			width = (int)vWindowW;		// 各Windowのサイズを小さくする際の現象を抑える
		}
		vWidth = width;
		
		if(row < 1) {
			row = 1;					// 各Windowのサイズを小さくする際の現象を抑える
		}
		vRowMax = row;
		
		int nx = 10;	// X個並び
		int quotient = Id / nx;		// 商
		int remainder = Id % nx;	// 余り
		// Windows cascade diagonally in 16-pixel steps within each group of ten Ids, and each
		// group is shifted a further 16 pixels right. Id 12 gives quotient 1 and remainder 2, so x
		// = 32 + 16 = 48 and y = 32.
		winRect.x = (vScrWH * remainder) + (vScrWH * quotient);
		winRect.y = (vScrWH * remainder);
		
		// The view starts pinned to the newest line at the bottom.
		lockPos = true;
		
		calcWindow();
		// Records the starting isDisp as the saved state that setDispTmp(true) restores.
		updateDispTmp();	// 一時保存
	}

	// ログを設定
    private void PushLogBase(string str, int clr, bool console=false)
	{
		// Before any Init call, or outside a debug build, isValid is false, so the text is dropped
		// and the unassigned logQueue is never read. A capacity of 0 also drops everything.
		if(isValid == false) {return;}
		if(iNumLog == 0) {return;}
		
		// 複数スレッドからのログ処理に対応
		lock(logQueue)
		{
			// ログ追加する前に格納できる個数かチェック、できなかったら古いところから取りだする
			if(logQueue.Count >= iNumLog*2) {	// エラーレベルとログで2倍保存する
			
				// With capacity 3 the queue holds 6 entries. A 4th message first removes the
				// oldest level/text pair and subtracts that text's line count from its level's
				// counter, so the counters keep matching the queue.
				System.Collections.IEnumerator logIt = logQueue.GetEnumerator();
			
				// 捨てるログのエラーレベル取り出し
				logIt.MoveNext();
				int hId = (int)logIt.Current;
				
				// 捨てるログ先頭から取り出し
				logIt.MoveNext();
				string hStr = (string)logIt.Current;

                // "\n"[0] is the newline character, so the number of split pieces is the line
                // count; "a\nb\nc" gives 3.
                var strSplit = hStr.Split (new char[]{"\n"[0]});
                switch(hId) {
                case 1:
                    iLogWrn -= strSplit.Length;
                    break;

                case 2:
                    iLogErr -= strSplit.Length;
                    break;

                default:
                    iLogNor -= strSplit.Length;
                    break;
                }

				logQueue.Dequeue();
				logQueue.Dequeue();
			}
			
			// キューに入れるログ
			var strs = str.Split (new char[]{"\n"[0]});
            switch(clr) {
            case 1:
                iLogWrn += strs.Length;
                break;

            case 2:
                iLogErr += strs.Length;
                break;

            default:
                iLogNor += strs.Length;
                break;
            }

			// The level is enqueued before the text, and both the eviction above and RenderLog
			// read entries in that order.
			logQueue.Enqueue(clr);	// GUIの色を決める為にエラーレベル保存
			logQueue.Enqueue(str);
			
			
			// Unityのコンソールへも飛ばす
			if(console == true) {
                switch(clr) {
                case 1:
        			Debug.LogWarning(str);
                    break;

                case 2:
        			Debug.LogError(str);
                    break;

                default:
        			Debug.Log(str);
                    break;
                }
			}
		}
	}
	
	private void calcWindow()
	{
		// A minimized window is 76 by 24 pixels. Expanded, its height is (rows-1)*16 + 21 + 16 +
		// 8, so 5 rows give 109 pixels.
		if(toggleMin == true) {
			winRect.width = vWindowW;
			winRect.height = vTitleH+vWindowH;
		}
		else {
			winRect.width = vWidth;
			winRect.height = ((vRowMax-1) * vTextH) + vTextHOrg + vTitleH + vWindowH; 
		}
	}

	// ログを追加描画
    private void RenderLog(Rect rect, int top=0)
	{
		if(iNumLog == 0) {return;}

		// ログがない
		if(logQueue.Count == 0) {return;}
			
		// 複数スレッドからのログ処理に対応
		lock(logQueue)
		{
			Rect r = rect;
			
		    System.Collections.IEnumerator logIt = logQueue.GetEnumerator();

            // maxLength is rebuilt on each pass. DrawWindow reads it as the content width before
            // calling this method, so each draw uses the width from the previous pass.
            maxLength = 0;
            
            // rc counts every message, shown or filtered, so top skips that many messages in queue
            // order. DrawWindow always passes 0.
            int rc = 0;
            while (logIt.MoveNext())
            {
                bool disp = false;

				int id = (int)logIt.Current;
                switch(id) {
                case 1:
                    if(isWrn == true) {
                        GUI.color = Color.yellow;
                        disp = true;
                    }
                    break;

                case 2:
                    if(isErr == true) {
                        GUI.color = Color.red;
                        disp = true;
                    }
                    break;

                default:
                    if(toggleNor == true) {
                        GUI.color = Color.white;
                        disp = true;
                    }
                    break;
                }

				logIt.MoveNext();
				var log = ((string)logIt.Current);

                if(disp == true && rc >= top) {
                    var strSplit = log.Split (new char[]{"\n"[0]});
                    
                    foreach(var s in strSplit) {
                        // Each line is measured with a default GUIStyle and padded by vTextW; the
                        // widest line sets maxLength.
                        GUIStyle textStyle = new GUIStyle();
                        var textSize = textStyle.CalcSize(new GUIContent(s));
                        textSize.x += vTextW;
                        if(maxLength < textSize.x) {
                            maxLength = textSize.x;
                        }

                        // Lines outside the visible band are not drawn, but r.y still advances 16
                        // pixels per line so later lines keep their positions. With scroll y at
                        // 100, a line at y 64 is skipped (100 > 80), while one at y 96 is drawn.
                        bool isDraw = true;
                        if(scrollPosition.y > r.y + vTextH) {
                            isDraw = false;
                        }
                        else if(scrollPosition.y + vTextH * vRowMax < r.y) {
                            isDraw = false;
                        }

                        if(isDraw == true) {
					        r.width = textSize.x;
					        r.height = textSize.y*2;	// 1行分
					        GUI.Label(r, s);
                        }
					    r.y += vTextH;
                    }
				}
                rc++;
				// The colour is reset after each message so the next message, and any GUI code
				// drawn afterwards, does not inherit yellow or red.
				GUI.color = Color.white;
            }
		}
	}

	private void DrawWindow (int id)
	{
		// 最小化ボタン
		bool toggleMinTmp = toggleMin;
		// Comparing with the value from before the toggle means the rect is recalculated only on
		// the draw where the minimize state flips.
		toggleMin = GUI.Toggle (new Rect(winRect.width - 16f, 0f, 16f, 16f), toggleMin, new GUIContent(string.Empty, "Minimize"));	// 最小化ボタン
		if(toggleMinTmp != toggleMin) {
			calcWindow();
		}

		float lPoint = 10f;
		if(toggleMin == true) {
			GUI.Label (new Rect(lPoint, 0, winRect.width-(lPoint*2f), vTextHOrg), vTitle);
		}
		else {
            // logNum counts lines only for the levels currently shown, matching what RenderLog
            // lays out.
            int logNum = 0;
            if(toggleNor == true) {
                logNum += iLogNor;
            }
            if(isWrn == true) {
                logNum += iLogWrn;
            }
            if(isErr == true) {
                logNum += iLogErr;
            }

    		float sx = winRect.width - (lPoint+1);
            float scrv = maxLength;
		    float sy = winRect.height - (vTitleH+vWindowH);
		    // The content height is logNum*16 + 5, and adjh is how far the view can scroll. A
		    // 5-row window (height 109, view 85) holding 10 lines has content height 165 and adjh
		    // 80.
		    float scrh = ((float)(logNum * vTextH) + vTextHOrg - vTitleH);
            float adjh = scrh - sy;

            bool tmpHorScrollbar = horScrollbar;
            float hscrAdjx = 0f;
            // When there are more lines than visible rows, a vertical scrollbar takes 16 pixels of
            // width, so a line counts as too wide sooner.
            if(logNum > vRowMax) {hscrAdjx = 16;}
            if(scrv > (sx - hscrAdjx)) {
                // With a horizontal scrollbar, the view gains the 8-pixel padding and the scroll
                // range grows by the bar's 16 pixels, so the last line stays above the bar.
                sy += vWindowH;
                adjh = scrh - sy + vScrWH;
                horScrollbar = true;
            }
            else {
                horScrollbar = false;
            }
            
            if(lockPos == true) {
                scrollPosition.y = adjh;
            }

		    Rect scrollRect = new Rect(lPoint, vTitleH, sx, sy);
		    Rect allRect = new Rect(0, 0, scrv, scrh);
            scrollPosition = GUI.BeginScrollView( 
                scrollRect,
                scrollPosition,
                allRect
            );

            // Scrolling up away from the bottom unlocks the view, and scrolling back to adjh locks
            // it again. When adjh is at or below zero, the lock state is left as it was.
            if(adjh > 0) {
                if(scrollPosition.y >= adjh) {
                    lockPos = true;
                }
                else {
                    lockPos = false;
                }
            }
            
            RenderLog(new Rect(0f, 0f, 0f, 0f), 0);

            GUI.EndScrollView();

            // This checkbox is drawn after EndScrollView, so it sits in the window's top-left
            // corner outside the scrolled area.
            toggleNor = GUI.Toggle (new Rect(0f, 0f, 16f, 16f), toggleNor, string.Empty);  // 通常ログ描画ON/OFF

            if(tmpHorScrollbar != horScrollbar) {
                scrollPosition.x = 0f;
                calcWindow();
            }
		}

		// タイトル部分でドラッグ
		GUI.DragWindow (new Rect (0f, 0f, winRect.width, vTitleH));
	
		// Tooltip state is sampled only on Repaint. The flag lets GuiLogWindow show the title
		// beside a minimized window; for an expanded window the box is drawn inside it.
		if(Event.current.type == EventType.Repaint) {
			if(GUI.tooltip.CompareTo(string.Empty) != 0) {
				tooltip = true;
				if(toggleMin == false) {
					GUI.Box(new Rect(winRect.width - vWindowW, vTitleH, vWindowW, vTextHOrg), GUI.tooltip);
				}
			}
			else {
				tooltip = false;
			}
		}
	}


	// 初期化して描画
	public void InitDebuglogWindow(int num, int row, int width)
	{
		// Uses the fixed Id 0 and the title "Debuglog", and the window is never minimized.
		InitLogWindowId(0, "Debuglog", num, row, width, false);
	}

	// 初期化して描画
	public void InitLogWindow(string title, int num, int row, int width, bool min=false)
	{
		setValid();
		if(isValid == true) {

			// Repeated Init calls keep the first Id and queue, and only reapply title, capacity,
			// size and position.
			if(Id < 0) {	// 一度のみ　リストに加える時だけ
				Id = _id++;

				logQueue = new Queue();		// インスタンスを作成
		
				// リストに加える
				Add(this);
			}
			
			setLogWindow(title, num, row, width, min);
		}
	}
	
	// 初期化して描画
	public void InitLogWindowId(int id, string title, int num, int row, int width, bool min=false)
	{
		setValid();
		if(isValid == true) {

			if(Id < 0) {	// 一度のみ　リストに加える時だけ
				// The caller's id is used as given and does not advance _id.
				Id = id;

				logQueue = new Queue();		// インスタンスを作成
		
				// リストに加える
				Add(this);
			}
			
			setLogWindow(title, num, row, width, min);
		}
	}

	public void UpdateWindow()
	{
		calcWindow();
	}
	
	// WindowLogGUI OnGUI時に呼ぶ
	public void GuiLogWindow()
	{
		// Hidden, invalid or zero-capacity windows draw nothing. GUI.color is saved and restored
		// so the level colours do not carry into the caller.
		if(isValid == true && isDisp == true && iNumLog > 0) {
			Color tmpColor = GUI.color;
			GUI.color = Color.white;
			if(toggleMin == true) {
				// A minimized window has no title text; the title appears only in the hover box
				// beside it.
				winRect = GUI.Window (Id+_idBase, winRect, DrawWindow, string.Empty);
				if(tooltip == true) {
					GUIStyle textStyle = new GUIStyle();
					var textSize = textStyle.CalcSize(new GUIContent(vTitle));
					GUI.Box(new Rect(winRect.x + winRect.width, winRect.y, textSize.x + 10, vTitleH+vWindowH), vTitle);
				}
			}
			else {
				winRect = GUI.Window (Id+_idBase, winRect, DrawWindow, vTitle);
			}
			GUI.color = tmpColor;
		}
	}
	
	public bool getValid()
	{
		return isValid;
	}
	
	public int getLogMax()
	{
		return iNumLog;
	}

	public int getLogNum()
	{
		// キューにはログとエラーレベルを入れてるので半分が実ログ数
		int num = logQueue.Count/2;
		
		return num;
	}

	public int getId()
	{
		return Id;
	}

	// 一時保存（更新時）
	public void updateDispTmp()
	{
		isDispTmp = isDisp;
	}

	public bool getDispTmp()
	{
		return isDispTmp;
	}

	// 一時保存（更新時）
	public void setDispTmp(bool enable)
	{
		if(enable == true) {
			isDisp = isDispTmp;				// 一時保存から戻す
		}
		else {
			// Saving before hiding means a later setDispTmp(true) brings back the visibility shown
			// before the hide.
			updateDispTmp();	// 一時保存更新後
			isDisp = false;				// 表示しない
		}
	}

	// ログを設定
    public void PushLog(string str, bool console = false)
	{
		PushLogBase(str, 0, console);
	}

	// ログを設定(ワーニングログ)
    public void PushWrnLog(string str, bool console = false)
	{
		PushLogBase(str, 1, console);
	}

	// ログを設定(エラーログ)
    public void PushErrLog(string str, bool console = false)
	{
		PushLogBase(str, 2, console);
	}

	// Windowを移動させる
	public void setPos(float x, float y)
	{
		winRect.x = x;
		winRect.y = y;
	}

	// スクロールバーを移動させる
	public void setScrollbarPos(float x, float y)
	{
		scrollPosition.x = x;
		scrollPosition.y = y;
		// Setting the scroll position by hand unlocks it; otherwise the next draw would snap back
		// to the bottom.
		lockPos = false;
	}

	public Rect getWinRect()
	{
		return winRect;
	}
	
	public float getWinRectWidth()
	{
		return winRect.width;
	}
	
	public float getWinRectHeight()
	{
		return winRect.height;
	}
}
