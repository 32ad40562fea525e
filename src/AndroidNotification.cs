/// <summary>
/// One local notification as the device plug-in schedules it.
/// </summary>
public class AndroidNotification
{
	public int id;
	public string tag;
	public long alarmEpochTime;
	public string title;
	public string message;
	public bool sound;
	public string data;
	public int repeatInterval;
}
