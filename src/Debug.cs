/*
 * Wraps UnityEngine.Debug in a global static class of the same name, so unqualified Debug calls in
 * the project come here. Messages get the current game time added, and only string messages are
 * also copied into one shared on-screen DebugLog window. That window must be created with
 * InitLogWindow first; until then every Push and display setter returns without effect. Errors are
 * written to the console as warnings and shown in the window's warning colour.
 */
using UnityEngine;



static public class Debug
{
	/// <summary>
	/// The single on-screen window fed by the Push methods. It stays null until InitLogWindow runs,
	/// and every method that uses it returns early while it is null.
	/// </summary>
	private static DebugLog mDebuglog = null;

	static public bool isDebugBuild
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	static public bool isLogView = true;	// ログを表示する / しない

	/// <summary>
	/// {0} receives Time.time and {1} the message, so "hello" at 1.5 seconds prints as "[1.5]
	/// hello".
	/// </summary>
	public static string LogFormat = "[{0}]  {1}";

	/// <summary>
	/// Assertions throw only in a debug build; in other builds a false condition passes silently.
	/// </summary>
	public static void Assert(bool f)
	{
		if (Debug.isDebugBuild == true)
		{
			if (f == false)
			{
				throw new System.Exception();
			}
		}
	}

	public static void Assert(bool f, string s)
	{
		if (Debug.isDebugBuild == true)
		{
			if (f == false)
			{
				throw new System.Exception(s);
			}
		}
	}

	private static void _Log(object log)
	{
		if (isLogView == true)
		{
			UnityEngine.Debug.Log(string.Format(LogFormat, Time.time, log));
		}
	}

	private static void _LogWarning(object log)
	{
		if (isLogView == true)
		{
			UnityEngine.Debug.LogWarning(string.Format(LogFormat, Time.time, log));
		}
	}

	private static void _LogError(object log)
	{
		// Windowsストアアプリ(Metro) で  Debug.LogError は コンソール上で例外が発生しアプリがとまる
		// ので Debug.LogWarning で代用する
		_LogWarning(log);
	}

    /// <summary>
    /// Only the string overloads also copy the text into the window; this object overload writes to
    /// the console alone. All Log overloads are skipped outside a debug build.
    /// </summary>
    public static void Log(object arg)
    {
        if(Debug.isDebugBuild == true) {
            _Log(arg);
        }
    }

	public static void Log(string arg)
	{
        if(Debug.isDebugBuild == true) {
            _Log(arg);
		    PushLog(arg);
        }
	}

	public static void Log(string format, params object[] arg)
	{
        if(Debug.isDebugBuild == true) {
            string str = string.Format(format, arg);
            _Log(str);
		    PushLog(str);
        }
	}


	/// <summary>
	/// Unlike Log, warnings and errors are not gated on isDebugBuild, so they still reach the
	/// console in any build while isLogView is set.
	/// </summary>
	public static void LogWarning(object arg)
	{
		_LogWarning(arg);
	}

	public static void LogWarning(string arg)
	{
		_LogWarning(arg);
		PushWrnLog(arg);
	}

	public static void LogWarning(string format, params object[] arg)
	{
		string str = string.Format(format, arg);
        
		_LogWarning(str);
		PushWrnLog(str);
	}


	public static void LogError(object arg)
	{
		_LogError(arg);
	}

	public static void LogError(string arg)
	{
		_LogError(arg);
		PushErrLog(arg);
	}

    public static void LogError(string format, params object[] arg)
	{
		string str = string.Format(format, arg);
        
		_LogError(str);
		PushErrLog(str);
	}


	public static void LogException(System.Exception exception)
	{
		UnityEngine.Debug.LogException(exception);
	}

	public static void LogException(System.Exception exception, Object context)
	{
		UnityEngine.Debug.LogException(exception, context);
	}


	/// <summary>
	/// The break is reported through _LogError, so it appears as a warning before the editor
	/// pauses.
	/// </summary>
	public static void Break()
	{
        if(Debug.isDebugBuild == true) {
            _LogError("Break");
            UnityEngine.Debug.Break();
        }
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f, bool depthTest = true)
	{
        if(Debug.isDebugBuild == true) {
            UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
        }
	}

	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0.0f, bool depthTest = true)
	{
        if(Debug.isDebugBuild == true) {
            UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
        }
	}

	
	// Debugログ
	// 引数:ウィンドウに表示する数
	// 引数:ウィンドウを最下部にもっていくか
	public static void InitLogWindow(int num, bool bottom = false)
	{
		// Only the first call builds the window, with capacity num messages, 5 visible rows and
		// the full screen width. Later calls do nothing, even with other arguments.
		if(mDebuglog == null) {
			mDebuglog = DebugLog.Construct();
			mDebuglog.InitDebuglogWindow(num, 5, Screen.width);
            
			if(bottom == true) {
				setPosBottom();
			}
		}
	}

	// ウィンドウを最下部へもっていく
	public static void setPosBottom()
	{
		if(mDebuglog == null) {return;}
		// Puts the window flush with the screen bottom using its current height; for example, a
		// 109-pixel window on a 720-pixel screen goes to y = 611.
		mDebuglog.setPos(0, Screen.height - mDebuglog.getWinRectHeight());
	}

	static public void setDisp(bool enable)
	{
		if(mDebuglog == null) {return;}
		mDebuglog.isDisp = enable;
	}

	static public void setDispWrn(bool enable)
	{
		if(mDebuglog == null) {return;}
		mDebuglog.isWrn = enable;
	}

	static public void setDispErr(bool enable)
	{
		if(mDebuglog == null) {return;}
		mDebuglog.isErr = enable;
	}

	// Debugログ ノーマル
	static public void PushLog(string str)
	{
		if(mDebuglog == null) {return;}
		mDebuglog.PushLog(str);
	}

	// Debugログ ワーニング
	static public void PushWrnLog(string str)
	{
		if(mDebuglog == null) {return;}
		mDebuglog.PushWrnLog(str);
	}

	// Debugログ エラー
	// なし、ワニンングと共用
	static public void PushErrLog(string str)
	{
		// Errors share the warning channel, so in the window they are drawn yellow, not red.
		PushWrnLog(str);
	}
}
