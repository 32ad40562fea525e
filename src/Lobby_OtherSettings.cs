/*
 * Lobby settings screen holding the current and older saved settings, toggle and slider lookups
 * keyed by string, and its XML event list. Its auto component name gains an "_OnBattle" suffix
 * when the background frame's settings addition state has OnBattle set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_OtherSettings : Lobby_Basic<Lobby_OtherSettings>
{
	// 設定項目.
	public Savedata_OtherSettings	settings;
	// ver1.5.3以前の設定項目.
	public Savedata_OtherSettings	settings_old;

	public SaveGame	savesetting;

	public ECC_Animator_Controll animator;

	public GameObject battleWindow;
	
	// メニュー項目リスト.
	public Dictionary<string, UIToggle> m_toggle_list = new Dictionary<string, UIToggle>();
	// メニュー項目リスト.
	public Dictionary<string, UISlider> m_slider_list = new Dictionary<string, UISlider>();
	// XMLイベントリスト.
	public List<APEvent_Lobby_OtherSettings> APEvents = new List<APEvent_Lobby_OtherSettings>();

	public Lobby_OtherSettings()
	{
	}

	public override string AutoComponentName ()
	{
		LLState_Lobby_OtherSettings additionState = LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance <LLState_Lobby_OtherSettings> () as LLState_Lobby_OtherSettings;
		// A missing addition state, or one not in battle, falls back to the plain base name.
		if (additionState != null && additionState.OnBattle) {
			// For example, a base name of X becomes X_OnBattle.
			return string.Format ("{0}_OnBattle", base.AutoComponentName ());
		}
		return base.AutoComponentName ();
	}
}
