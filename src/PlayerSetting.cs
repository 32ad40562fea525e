/*
 * Applies startup settings per platform. The base execute sets time scale, frame rate, cache
 * limits and sleep timeout from LoaderSetting.instance, and the subclasses add in-app purchase and
 * SSL setup. GAME_ID, SERVER_URL and the SSL flags come from
 * LoaderSetting_Method.urltarget_instance.PlayerSetting. The Android flow decrypts its stored
 * codes with PackUtility before passing them on; the standalone class inherits that flow
 * unchanged, while iOS decrypts nothing.
 */
using System;
using System.Text;
using UnityEngine;

public abstract class IPlayerSetting
{
	protected IPlayerSetting(){}

	protected int GAME_ID { get { return LoaderSetting_Method.urltarget_instance.PlayerSetting.GAME_ID; } }
	protected string SERVER_URL { get { return LoaderSetting_Method.urltarget_instance.PlayerSetting.SERVER_URL; } }
	protected bool IsEnableSSLCheck { get { return LoaderSetting_Method.urltarget_instance.PlayerSetting.IsEnableSSLCheck; } }
	protected bool IsEnableSSLRootCheck { get { return LoaderSetting_Method.urltarget_instance.PlayerSetting.IsEnableSSLRootCheck; } }

	public virtual void execute()
	{
		Time.timeScale		 	= 1f;
		Application.targetFrameRate = LoaderSetting.instance.targetFrameRate;

		// AssetBundleLoader Cache Clean up
		if (LoaderSetting.instance.expirationDelay >= 0) {
			Caching.expirationDelay = LoaderSetting.instance.expirationDelay;			// time !!
		}
		if (LoaderSetting.instance.maximumAvailableDiskSpace >= 0) {
			Caching.maximumAvailableDiskSpace = LoaderSetting.instance.maximumAvailableDiskSpace * 1024L * 1024L;	// computer storage !!
		}
		Screen.sleepTimeout			= SleepTimeout.NeverSleep;
		// Converts the values back for display with integer division: an expirationDelay of
		// 12960000 seconds prints as 150 days. The {3} slot receives null.
		Debug.Log("* Caching.expirationDelay:{0} Day\n* Caching.maximumAvailableDiskSpace: {1}/{2} MB \n{3}",
				  Caching.expirationDelay / 60 / 60 / 24,
				  Caching.spaceOccupied / 1024L / 1024L,
				  Caching.maximumAvailableDiskSpace / 1024L / 1024L,
				  null);
	}

}

public class PlayerSettingStandalone : PlayerSetting_Android
{
	public PlayerSettingStandalone(){}
}

public class PlayerSetting_Android : IPlayerSetting
{
	public PlayerSetting_Android(){}

	private string cryptKey { get { return LoaderSetting_Method.urltarget_instance == null ? null : LoaderSetting_Method.urltarget_instance.PlayerSetting.cryptKey; } }
	private string cryptSSLKey { get { return LoaderSetting_Method.urltarget_instance == null ? null : LoaderSetting_Method.urltarget_instance.PlayerSetting.cryptSSLKey; } }

	private string code { get { return LoaderSetting_Method.urltarget_instance == null ? null : LoaderSetting_Method.urltarget_instance.PlayerSetting.code; } }
	private string sslcode { get { return LoaderSetting_Method.urltarget_instance == null ? null : LoaderSetting_Method.urltarget_instance.PlayerSetting.sslcode; } }

	public override void execute()
	{
		base.execute();
		// Must be set key code always when start.
		byte[] code16 = null;

		string code16str = null;
		// Base64-decodes the stored code, decrypts the bytes with cryptKey, then reads the same
		// array as UTF-8 text for the purchase setup.
		code16 = Convert.FromBase64String(code);
		PackUtility.cryptDataFromKey(false, code16, 0, code16.Length, cryptKey, true);
		code16str = Encoding.UTF8.GetString (code16);

		InAppPurchaseManager.GetInstance().Setup (GAME_ID, code16str);

		// Set Verify SSL check
		byte[] codessl;
		// An empty sslcode leaves codessl null, skips decryption and passes null to VerifySSL. The
		// root-check flag is passed to VerifySSL inverted.
		codessl = string.IsNullOrEmpty(sslcode) ? null : Convert.FromBase64String (sslcode);

		if ( !string.IsNullOrEmpty(sslcode) )
		{
			PackUtility.cryptDataFromKey(false, codessl, 0, codessl.Length, cryptSSLKey, true);
		}

		PluginInterface.VerifySSL(SERVER_URL, codessl, IsEnableSSLCheck, !IsEnableSSLRootCheck);
	}

}

public class PlayerSetting_iOS : IPlayerSetting
{
	public PlayerSetting_iOS(){}

	public override void execute()
	{
		base.execute();

		// Registers the server URL only when SSL checking is on. The purchase setup receives null
		// instead of a decoded code.
		if ( IsEnableSSLCheck ) { PluginInterface.SetAuthFilename(SERVER_URL); }

		InAppPurchaseManager.GetInstance().Setup (GAME_ID, null);
	}
}
