/*
 * Schedules the game's local notifications whenever the app pauses or quits. Each time, it first
 * cancels everything through LocalNotificationHelper. Then, if the player's push setting allows,
 * it re-registers the four not-logged-in reminders from the current moment. It also schedules the
 * stamina-full notification if maxLifeTime holds a delay. The static fields are the hand-off:
 * other code sets maxLifeTime and CancelStaminaPushNotify, and the next pause or quit uses them.
 */
using UnityEngine;

public class LocalPush : MonoBehaviour
{
	/// <summary>
	/// Seconds until stamina is full; -1 means there is nothing to schedule. It is set back to -1
	/// after each use, so one stored value produces one stamina notification.
	/// </summary>
	public static int maxLifeTime = -1;

	public static bool CancelStaminaPushNotify;

	/// <summary>
	/// Defaults to enabled when there is no save instance or no Savedata_OtherSettings record yet.
	/// Otherwise it returns the saved on_push choice.
	/// </summary>
	public static bool PushNotifyFlg
	{
		get
		{
		    if (LocationDefault<BackGroundFrame>.getSaveInstance() == null)
		    {
		        return true;
		    }
		    if (LocationDefault<BackGroundFrame>.getSaveInstance()
		        .Read<Savedata_OtherSettings>() == null)
		    {
                return true;
            }
            return LocationDefault<BackGroundFrame>.getSaveInstance().Read<Savedata_OtherSettings>().on_push;
		}
	}

	private void Awake()
	{
		Debug.Log("----------------------------PushNotifyFlg:" + LocalPush.PushNotifyFlg);
		LocalNotificationHelper.Awake();
	}

	private void OnApplicationPause()
	{
		// Cancelling first means the reminders always count from the latest pause or quit, and a
		// player who turned pushes off is left with none pending.
		LocalNotificationHelper.ResetLocalNotifications();
		if (!LocalPush.PushNotifyFlg)
		{
			return;
		}
		this.LocalPushNotLoginNotify();
		if (LocalPush.maxLifeTime != -1)
		{
			LocalPush.LocalPushStaminaNotify(LocalPush.maxLifeTime, LocalPush.CancelStaminaPushNotify);
			LocalPush.maxLifeTime = -1;
		}
	}

	private void OnApplicationQuit()
	{
		LocalNotificationHelper.ResetLocalNotifications();
		if (!LocalPush.PushNotifyFlg)
		{
			return;
		}
        LocalPushNotLoginNotify();
		if (LocalPush.maxLifeTime != -1)
		{
			LocalPush.LocalPushStaminaNotify(LocalPush.maxLifeTime, LocalPush.CancelStaminaPushNotify);
			LocalPush.maxLifeTime = -1;
		}
	}

	/// <summary>
	/// Loads all four texts before scheduling anything, so one empty message skips the whole set
	/// instead of leaving part of it. The reminders are set for 1, 3, 7 and 15 days out.
	/// </summary>
	private void LocalPushNotLoginNotify()
	{
		string notifyMsg = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LocalPush.NotOneDayLogin", new object[0]);
		if (notifyMsg == string.Empty)
		{
			return;
		}
		string notifyMsg2 = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LocalPush.NotThreeDayLogin", new object[0]);
		if (notifyMsg2 == string.Empty)
		{
			return;
		}
		string notifyMsg3 = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LocalPush.NotSevenDayLogin", new object[0]);
		if (notifyMsg3 == string.Empty)
		{
			return;
		}
		string notifyMsg4 = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LocalPush.NotFifteenDayLogin", new object[0]);
		if (notifyMsg4 == string.Empty)
		{
			return;
		}
		LocalNotificationHelper.NotDayLoginNotify(notifyMsg, 1, "notLoginOneDayNotifyKey");
		LocalNotificationHelper.NotDayLoginNotify(notifyMsg2, 3, "notLoginThreeDayNotifyKey");
		LocalNotificationHelper.NotDayLoginNotify(notifyMsg3, 7, "notLoginSevenDayNotifyKey");
		LocalNotificationHelper.NotDayLoginNotify(notifyMsg4, 15, "notLoginFifteenDayNotifyKey");
	}

	/// <summary>
	/// time is seconds until firing. check is passed on to StaminaMaxNotify, which then schedules
	/// the entry far in the future. An empty message schedules nothing.
	/// </summary>
	public static void LocalPushStaminaNotify(int time, bool check)
	{
		string notifyMsg = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LocalPush.StaminaMax", new object[0]);
		if (notifyMsg == string.Empty)
		{
			return;
		}
		LocalNotificationHelper.StaminaMaxNotify(notifyMsg, (double)time, "staminaMaxNotifyKey", check);
	}
}
