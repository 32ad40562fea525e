/*
 * Default names of the asset bundles and prefabs the loader opens; each field can be changed in
 * the Unity inspector because the class is serializable. Some fields share a value:
 * sound_asset_preload points at the same bundle as preload_asset, and shadow_asset at the same
 * bundle as effect_asset.
 */
using UnityEngine;


[System.Serializable]
public class Setting_AssetBundleFilename
{
	public string ui_asset = "UI_Default";
	public string text_asset = "Text_Default";
	public string preload_asset = "UI_Preload";
	public string battle_asset = "UI_Battle";
	
	//END UIアセットバンドル名
	public string bg_asset = "BG_Common";
	
	// ソーシャルゲー版はコイン・ストローンなどのお金描画画像として直接使うアイコン画像が必要になる
	public string battleicon_asset = "BattleIcon_Default";
	
	public string battleiconatlas_asset = "BattleIconAtlas_Default";

	public string collider_asset = "Collider_Default";

	public string cutin_asset = "Cutin_Default";
	
	public string character_asset = "Character_Default";
	
	public string gimmick_asset = "Gimmick_Default";
	
	public string effect_asset = "Effect_Default";

	//SE_アセットはロード時に画面の表示に影響無いため、全部このファイルに入れて使う。
	
	public string sound_asset_preload = "UI_Preload";
	
	public string sound_asset_se = "SE_Default";
	public string sound_asset_bgm = "BGM_Default";
	public string sound_asset_voice = "Voice_Default";
	/// <summary>
	/// Contains a {0} placeholder, so the value is a format string for string.Format and not a
	/// bundle name on its own.
	/// </summary>
	public string sound_asset_character_voice = "Voice_{0}";
	
	public string sound_asset_se_defaultclip ="SE_itemwav";
	
	public string shadow_asset = "Effect_Default";
	/// <summary>
	/// A prefab name inside shadow_asset, not a bundle name.
	/// </summary>
	public string shadow_prefab = "eff_cm_0900_00";

}
