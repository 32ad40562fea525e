/*
 * Finishes a spawned enemy or gimmick in coroutines started on the background frame: both can get
 * a shadow, and an enemy also gets its HP gauge once the quest icon UI has one. The shadow prefab
 * is loaded from its bundle on first use and cached in a static field shared by every instance;
 * later shadows are made straight from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class VALVORIAEnemy_Setting
{
	/// <summary>
	/// Gimmicks with a zero scale get no shadow; the enemy path never checks it.
	/// </summary>
	public Vector3 shadow_scale = Vector3.one;
	public Vector3 shadow_offset;
	private static GameObject shadowObject = null;

	private readonly int max_loop = 10;
	
	private UriElement element;
	private AttackMenusetting_Getter Getter = new AttackMenusetting_Getter (null);

	public VALVORIAEnemy_Setting (UriElement e)
	{
		element = e;
	}
	
	public void SettingCoroutine (GameObject newpref)
	{
		
		
		if (element.Tag == Define._tag_enemys) {
			LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(this.SettingCoroutineEnemy (newpref));
		} else if (element.Tag == Define._tag_gimmick) {

			LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(this.SettingCoroutineGimmick (newpref));
		}
	}

	private IEnumerator SettingCoroutineGimmick (GameObject newpref)
	{
		if (shadow_scale != Vector3.zero) {
			SetShadow(newpref);
		}
		yield break;
	}

	private IEnumerator SettingCoroutineEnemy (GameObject newpref)
	{
		int loop = 0;

		SetShadow (newpref);
		
		// Yields each frame until the quest icon instance exists and its enemy gauge is set or the
		// loop limit is passed.
		while (true) {
			if (ParameterQuestIconInstance.getInstance () != null) {
				if (ParameterQuestIconInstance.getInstance ().HealthGaugeEnm != null || loop > this.max_loop) {
					break;
				}
			}
			yield return true;
		}
		
		// 最後に一回更新しとく
		SetEnemyGaugeHP (newpref);
	}

	private void SetShadow(GameObject newpref)
	{
		// Caches the loaded prefab, creates the shadow under the object on the 3D layer with this
		// instance's offset and scale, and gives it to the object's CharacterCore.
		Action<GameObject ,GameObject> setShadowAction = delegate(GameObject result, GameObject _newpref) {
			VALVORIAEnemy_Setting.shadowObject = result;
			GameObject shadowInstance = FactoryPrefab.Create (result, _newpref);
			shadowInstance.layer = Define._layer_Layer3D;
			shadowInstance.transform.localPosition = shadow_offset;
			shadowInstance.transform.localScale = shadow_scale;
			ObjectCharacterTemp.GetTemp<CharacterCore> (_newpref).shadow_effect = shadowInstance;
		};

		// Until a first load completes, each call starts its own load, because the cache is set
		// only in the callback.
		if (VALVORIAEnemy_Setting.shadowObject == null) {
			LocationEntityBase<Quest>.getInstance ().StartCoroutine (getAsset (LoaderSetting.instance.setting_AssetBundleFilename.shadow_asset, LoaderSetting.instance.setting_AssetBundleFilename.shadow_prefab, newpref, setShadowAction));
		} else {
			setShadowAction(VALVORIAEnemy_Setting.shadowObject, newpref);
		}
	}

	/// <summary>
	/// Starts the bundle load on the quest, yields each frame while the TryLoop's Next returns true
	/// for the unloaded loader, then calls back with the asset, or logs a warning when it is null.
	/// </summary>
	private IEnumerator getAsset (string bundle_name, string asset_name, GameObject _newpref, Action<GameObject ,GameObject> callback)
	{
		var loader = new FactoryAssetFromAssetBundle<GameObject> ();
		LocationEntityBase<Quest>.getInstance ().StartCoroutine (loader.loadAsync (bundle_name, asset_name));

		var t = new TryLoop ();
		var loop = t.setMethod (() => {
			return !loader.isLoaded;
		});
						
		while (loop.Next()) {
			yield return true;
		}

		if (loader.LoadAsyncResult != null) {
			callback.Invoke (loader.LoadAsyncResult, _newpref);
		} else {
			Debug.LogWarning("missing asset.. \nVALVORIAEnemy.getAsset : {0}/ {1}/ {2}", bundle_name, asset_name, loader.LoadAsyncResult);
		}
		yield break;
	}

	private void SetEnemyGaugeHP (GameObject newpref)
	{
		// Places the enemy gauge on the object using the enemy gauge offset from a getter built
		// with null.
		ParameterQuestIcon.setGauge (newpref, ParameterQuestIconInstance.getInstance ().HealthGaugeEnm, Getter.enemy_health_gauge_offset);
	}

	private string SetName(GaugeController.GaugeType type, string name)
	{
		return string.Format("{0}@{1}", type, name);
	}
}
