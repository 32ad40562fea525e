/*
 * Holds a single lazily created debug log that appends lines to a UILabel. Text is kept until
 * initialize binds a label, and Reset drops the instance so that the next getInstance returns a
 * fresh, unbound log.
 */
using UnityEngine;

public class PlayebleDebugLog
{
	public int maxLineCount = 100;
	public int lineWidth = Screen.width;
	private string _logmessage;

	private UILabel log { get; set; }
	private static object instance { get; set; }

	private PlayebleDebugLog()
	{

	}

	public void initialize(GameObject logObject)
	{
		log = logObject.GetComponentInChildren<UILabel>();
		log.lineWidth = lineWidth;
		log.maxLineCount = maxLineCount;
		_logmessage = string.Empty;
	}

	public string text
	{
		set
		{
			// Each write appends a newline and the value, then pushes the whole buffer to the
			// label.
			if (log != null)
			{
				_logmessage += "\n" + value;
				log.text = _logmessage;
			}
		}
		get { return _logmessage; }
	}

	public void Clear()
	{
		if (log != null)
		{
			_logmessage = null;
			log.text = null;
		}
	}

	public static PlayebleDebugLog getInstance()
	{
		if (instance == null)
		{
			instance = new PlayebleDebugLog();
		}
		return (PlayebleDebugLog)instance;
	}

	public static void Reset()
	{
		instance = null;
	}
}
