/*
 * Spawns floating text that follows a target GameObject on screen, animates it according to a
 * style, and then destroys it. The View overloads turn a BouceType into its enum name and all end
 * in createLabel. createLabel builds a holder under the effect layer, clones the label prefab into
 * it and attaches a world-to-screen follower. Execute then formats the style's text with the value
 * and starts the Play coroutine. Every per-style value comes from LabelingGetter, and when the
 * quest menu camera is in far mode the far variants are used. effect_layerObject and
 * effect_labelObject must be assigned before any View call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using System.Linq;


/// <summary>
/// ラベリング処理
/// ###各種情報表示
/// </summary>
public class Labeling : MonoBehaviour {

	/// <summary>
	/// スタイルと動作は対になる
	/// </summary>
	public enum BouceType {
		/// <summary>
		/// Member names double as style keys: ParseStrOfBounceType returns the name, which
		/// LabelingGetter looks up.
		/// </summary>
		Damage,

		//追加ダメージ表示
		AddDamage,

        /// <summary>
        /// ダメージなし表示
        /// </summary>
        NoDamage,

        /// <summary>
        /// 回復表示
        /// </summary>
        Heal,


        /// <summary>
        /// クリティカル表示
        /// </summary>
        Critical,

        /// <summary>
        /// 属性攻撃による通常ダメージ
        /// </summary>
        AttrDamage,

        /// <summary>
        /// 属性攻撃によるクリティカル
        /// </summary>
        AttrCritical

	}

	/// <summary>
	/// ラベリングフレームオブジェクト
	/// </summary>
	public static GameObject effect_layerObject { get; set; }

	/// <summary>
	/// ラベリングラベルオブジェクト
	/// </summary>
	public static GameObject effect_labelObject { get; set; }


	/// <summary>
	/// デフォルトの動作スタイル
	/// </summary>
	static BouceType Default_Bounce_Type = BouceType.Damage;

	/// <summary>
	/// 動作スタイル文字列を取得する
	/// </summary>
	/// <returns>The string of bounce type.</returns>
	/// <param name="type">Type.</param>
	public static string ParseStrOfBounceType (BouceType type)
	{
		// For example, BouceType.AttrCritical yields "AttrCritical".
		string style_Name = type.ToString ();
		return style_Name;
	}

	/**
	 * 固有の動作スタイル
	 */
    string MyBounusType {
        // The style key set by Execute; the getters below read it, so they work only after
        // Execute.
        get;
        set;
    }

	public static void Reset()
	{
	}

	/// <summary>
	/// ラベリング表示
	/// </summary>
	/// <param name="target">ターゲットとなるゲームオブジェクト</param>
	/// <param name="sendvalue">表記値　※表記値は文字列にキャスト可能</param>
	/// <typeparam name="T">OK</typeparam>
	public static Labeling  View<T> (GameObject target, T sendvalue, Func<Camera> cameraGetter = null)
	{
		return View <T> (target, sendvalue, Default_Bounce_Type, cameraGetter);
	}

	/// <summary>
	/// ラベリング表示
	/// </summary>
	/// <param name="target">ターゲットとなるゲームオブジェクト</param>
	/// <param name="sendvalue">Sendvalue.</param>
	/// <param name="type">動作スタイル</param>
	public static Labeling  View<T> (GameObject target, T sendvalue, BouceType type, Func<Camera> cameraGetter = null)
	{
		return View<T> (target, sendvalue, ParseStrOfBounceType (type), cameraGetter);
	}

	/// <summary>
	/// ラベリング表示
	/// </summary>
	/// <returns>The view.</returns>
	/// <param name="target">ターゲットとなるゲームオブジェクト</param>
	/// <param name="sendvalue">表記値　※表記値は文字列にキャスト可能</param>
	/// <param name="stylename">Style.</param>
	public static Labeling  View<T> (GameObject target, T sendvalue, string stylename, Func<Camera> cameraGetter = null)
	{
        GameObject label;
        // Labeling is added to the holder rather than to the label, so Destroy(gameObject) in Play
        // removes the holder and the label together.
        return createLabel (out label, target, stylename, cameraGetter).AddComponent < Labeling> ().Execute (label, sendvalue, stylename);
	}



    static Vector3 OffsetPosition (string type)
    {
        Vector3 rand_position       = LabelingGetter.rand_position(type);
        Vector3 offset_position_base= LabelingGetter.offset_position_base(type);

		// The far camera swaps both the jitter range and the base offset.
		if (null != LocationEntityBase<QuestMainMenu>.getInstance ()
			&& LocationEntityBase<QuestMainMenu>.getInstance ().current_camera_type.Equals (BattleCameraSwitchSetting.Cameratype.far)) {
			rand_position = LabelingGetter.rand_position_far(type);
			offset_position_base = LabelingGetter.offset_position_base_far(type);
		}

        // Adds random jitter within plus or minus rand_position on x and y only. A base x of 0
        // with a rand x of 20 gives any x from -20 to 20.
        offset_position_base.x +=  UnityEngine.Random.Range(-1 * rand_position.x, rand_position.x);
        offset_position_base.y +=  UnityEngine.Random.Range(-1 * rand_position.y, rand_position.y);

        return offset_position_base;
    }


    /// <summary>
    /// 動作スタイルのバウンス設定
    /// </summary>
    /// <returns>The bounce type.</returns>
    UITweener.Method getBounceMethod ()
    {
        return LabelingGetter.bounces (MyBounusType);
    }

	/// <summary>
	/// 動作スタイルの移動時間設定
	/// </summary>
	/// <returns>The move time.</returns>
    Vector3 getMoveTime ()
	{
		return LabelingGetter.movetime (MyBounusType);
	}

	/// <summary>
	/// 動作スタイルの次点
	/// </summary>
	/// <returns>The from position.</returns>
    Vector3 getToPosition ()
    {
        if (null != LocationEntityBase<QuestMainMenu>.getInstance () 
            && LocationEntityBase<QuestMainMenu>.getInstance ().current_camera_type.Equals (BattleCameraSwitchSetting.Cameratype.far)) {
            return LabelingGetter.to_position_far (MyBounusType);
		}
        return LabelingGetter.to_position (MyBounusType);
	}

	/// <summary>
	/// 動作スタイルの開始点
	/// </summary>
	/// <returns>The from position.</returns>
    Vector3 getFromPosition ()
    {
        if (null != LocationEntityBase<QuestMainMenu>.getInstance () 
            && LocationEntityBase<QuestMainMenu>.getInstance ().current_camera_type.Equals (BattleCameraSwitchSetting.Cameratype.far)) {
            return LabelingGetter.from_position_far (MyBounusType);
		}
        return LabelingGetter.from_position (MyBounusType);
	}

    /// <summary>
    /// 動作スタイルのラベル文言
    /// </summary>
    /// <returns>The label string.</returns>
    string getLabelString()
	{
		return LabelingGetter.label_string (MyBounusType);
	}

	/// <summary>
	/// ラベリング初期処理
	/// </summary>
	/// <param name="label">Label.</param>
	/// <param name="sendvalue">Sendvalue.</param>
	/// <param name="type">Type.</param>
    protected Labeling Execute<T>(GameObject label, T sendvalue, string type)
	{
		MyBounusType		= type;

        // The style's label string is a format string whose {0} takes sendvalue, so "{0}" with 120
        // gives "120". The holder object is renamed to the message.
        string message      = string.Format(getLabelString(), sendvalue);
        name                = message;
        label.GetComponent <UILabel> ().text = message;

        StartCoroutine (Play (label, sendvalue));

		return this;
	}

	/// <summary>
	/// コルーチン実行
	/// </summary>
	/// <param name="label">Label.</param>
	/// <param name="sendvalue">Sendvalue.</param>
    IEnumerator Play<T> (GameObject label, T sendvalue)
	{
        // Packs three durations: x for the move tween, y for the hold that follows it, and z for
        // the fade.
        Vector3 times            = getMoveTime();
		label.transform.localPosition        = getFromPosition ();
		TweenPosition.Begin (label, times.x, getToPosition ()).method  = getBounceMethod ();
        yield return new WaitForSeconds(times.x);
        yield return new WaitForSeconds(times.y);
        
        // A negative z keeps the label alive indefinitely, and zero destroys it at once without a
        // fade.
        if (0 <= times.z)
        {
			if (0 < times.z)
			{
				TweenAlpha.Begin (label, times.z, 0.0f);
			    yield return new WaitForSeconds (times.z);
			}
            Destroy (gameObject);
        }
	}

	/// <summary>
	/// ラベリングオブジェクトの生成
	/// </summary>
	/// <returns>The label.</returns>
	static GameObject createLabel (out GameObject label, GameObject target, string type, Func<Camera> cameraGetter = null)
    {
        // The holder is created under effect_layerObject and placed on the label prefab's layer.
        GameObject tmp        = FactoryPrefab.Initialize(new GameObject("tmp"), effect_layerObject);
        tmp.layer             = effect_labelObject.layer;
        label                 = FactoryPrefab.Create (effect_labelObject, tmp);
        // The scale is set first and is then overridden when the camera is in far mode.
        label.transform.localScale   = LabelingGetter.label_scale (type);

		if (null != LocationEntityBase<QuestMainMenu>.getInstance () 
			&& LocationEntityBase<QuestMainMenu>.getInstance ().current_camera_type.Equals (BattleCameraSwitchSetting.Cameratype.far)) {
			label.transform.localScale   = LabelingGetter.label_scale_far (type);
		}

        ACIWorldToScreen wts    = tmp.AddComponent<ACIWorldToScreen>();
        wts.setTargetObject(target);
        // The offset is jittered once, when the label is created.
        wts.setOffsetPosition(OffsetPosition(type));
        wts.toActionOfIn();
        wts.setFixityHeightAndWidth(LoaderSetting.instance.screen_manualHeight, LoaderSetting.instance.screen_manualWidth);
        if(null != cameraGetter) {
            wts.setTargetCamera(cameraGetter);
        } else {
            // Uses the Fieldbox camera when no camera getter is passed.
            wts.setTargetCamera(ObjectCamera.Fieldbox);
        }

		return tmp;
	}

}
