/*
 * Static helpers for battle characters: listing alive, all or dead characters by tag, toggling
 * gauges and hide state, tagging deaths, choosing weapons, sphere-casting for walls, and tracking
 * action types per name. Tag lookups prefer objects already cached in ObjectCharacterTemp and
 * search the scene by tag only when none with that tag are cached. The action table is one static
 * dictionary shared by all callers until CleanupActionInfo clears it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectCharacterBase : MonoBehaviour {

    /// <summary>
    /// Keyed by object name, not by object, so characters with the same name share one set of
    /// action types.
    /// </summary>
    private static Dictionary<string, List<string>> actionInfo = new Dictionary<string, List<string>>();

    public static readonly string weapon_nodename = "weapon";

    //==================================================================================
    //キャラ死亡
    public static void DeadOfCharacter(GameObject go,System.Action callback)
    {
        Debug.Log("call DeadOfCharacter");
        //死亡アニメ
        callback.Invoke();
        //すでに死亡したキャラのTagを切り替える
        go.tag = Define._tag_dead;

        // The reset runs after the retag, so the character is already under the dead tag when it
        // happens.
        ResetAllCharacters();
    }

    //キャラを非アクティブ化
    public static void InactiveOfCharacter(GameObject go)
    {
        Debug.Log("call InactiveOfCharacter");
        // With the tag cleared the object no longer matches the alive, enemy or dead tag lookups.
        go.tag = Define._tag_untag;
    }

    //------------------------------------------------------------------------
    //対象のキャラ取得(Tagで切替)
    //------------------------------------------------------------------------
    protected static GameObject[] GetCharacters(string tagname)
    {
        // Both this and GetAliveCharacters return only alive characters.
        return GetAliveCharacters(tagname);
    }

    protected static GameObject[] GetAliveCharacters(string tagname)
    {
        List<GameObject> result = new List<GameObject>();
        // If even one object with this tag is cached, uncached objects with the same tag are not
        // found.
        GameObject[] objs = ObjectCharacterTemp.GetTargetObject(tagname);
        if(objs.Length == 0)
            objs = GameObject.FindGameObjectsWithTag(tagname);
        foreach(GameObject obj in objs) {
            // Objects lacking a GaugeController, or whose gauge says not alive, are dropped.
            if(obj != null && ObjectCharacterTemp.GetTemp<GaugeController>(obj) != null && ObjectCharacterTemp.GetTemp<GaugeController>(obj).isAlive()) {
                result.Add(obj);
            }
        }
		// An empty result comes back as null rather than an empty array, so callers check for
		// null.
		return result.Count == 0 ? null : result.ToArray();
    }

    protected static GameObject[] GetAllCharacters(string tagname)
    {
        List<GameObject> result = new List<GameObject>();
        GameObject[] objs = ObjectCharacterTemp.GetTargetObject(tagname);
        if(objs.Length == 0)
            objs = GameObject.FindGameObjectsWithTag(tagname);
        foreach(GameObject obj in objs) {
            result.Add(obj);
        }
        // Same lookup as above but with no alive filter; it also returns null when nothing
        // matches.
        return result.Count == 0 ? null : result.ToArray();
    }

    public static GameObject[] GetDeadCharacters()
    {
        return GetAllCharacters(Define._tag_dead);
    }

    public static void ChangeGaugeActiveDeadCharacters(bool is_active)
    {
        GameObject[] targets = GetDeadCharacters();
        if(targets == null) return;
        foreach(GameObject target in targets) {
            if(target == null) continue;
            CharacterCore cc = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
            if(cc == null) continue;
            // Dead characters without a CharacterCore are skipped; the rest get effect and gauge
            // hide status from is_active.
            cc.ChangeEffectHideStatus(is_active, true);
            cc.ChangeGaugeHideStatus(is_active);
        }
    }


    /// <summary>
    /// ユニットの種類でリストを取得する.
    /// </summary>
    /// <returns>The target list.</returns>
    public static GameObject[] GetTargetList( string tag_name )
    {
        GameObject[] result = null;
        // Any tag other than the player or enemy tag gives null.
        if( tag_name.Equals( Define._tag_players ) ){
            result = ObjectPlayer.GetCharacters();
        }else if( tag_name.Equals( Define._tag_enemys ) ) {
            result = ObjectEnemy.GetCharacters();
        }
        return result;
    }
    /// <summary>
    /// プレーヤーとエネミー両方取得する.
    /// </summary>
    /// <returns>The target list.</returns>
    public static GameObject[] GetAllList(){
		// Players are filtered to alive ones, except when there are no enemies, where
		// ObjectPlayer.GetCharacters is returned unfiltered; each check calls the lookups again.
		if(ObjectPlayer.GetAliveCharacters() == null && ObjectEnemy.GetCharacters() == null) return null;
		if(ObjectPlayer.GetAliveCharacters() == null) return ObjectEnemy.GetCharacters();
		if(ObjectEnemy.GetCharacters() == null) return ObjectPlayer.GetCharacters();
		return ObjectPlayer.GetAliveCharacters().Concat(ObjectEnemy.GetCharacters()).ToArray();
    }

    /// <summary>
    /// キャラクタ固有の処理を全リセットかける.
    /// </summary>
    public static void ResetAllCharacters()
    {
        ObjectPlayer.ResetCharacters ();
        ObjectEnemy.ResetCharacters ();
        ObjectGimmick.ResetCharacters ();
    }

	// 指定位置に壁があるかを判定
	public static Vector3 GetCollisionPosition(GameObject origin, ref float move_distance, out Vector3 normal,out GameObject temp) {
        // Casts along the object's forward direction with the default radius of 0.8 and warp off.
        return GetCollisionPosition(origin.transform.position, origin.transform.forward, ref move_distance, out normal, out temp);
    }
    
	public static Vector3 GetCollisionPosition(
		Vector3 origin, Vector3 direction, ref float move_distance, out Vector3 normal, out GameObject temp, float radius = 0.8f, bool isWarp = false
		)
	{
		Vector3 destination = origin;
		// The map layer is always tested; the Layer3D layer is added unless isWarp is true.
		int layerMask = 1 << Define._layer_Map;

		// "1. ワープカタパルトならマップのみ"
		// "2. 通常移動ならマップとオブジェクト"
		if (isWarp == false) layerMask |= (1 << (Define._layer_Layer3D & 0x1f));
        
		// 方向と距離があるので、レイキャストで視覚衝突判定を得る.
		Ray ray = new Ray(origin + Vector3.up, direction);
		RaycastHit hit;
		// The sphere starts one unit above origin. Example: move_distance 5 and a hit at 3 gives
		// origin + direction * 3 and leaves 2 in move_distance; a miss moves the full 5, sets it
		// to 0, normal to zero and temp to null.
		if (Physics.SphereCast (ray, radius, out hit, move_distance,layerMask)) {
			destination = origin + direction * hit.distance;
			move_distance = move_distance - hit.distance;
			normal = hit.normal;
			temp = hit.collider.gameObject;
		} else {
			destination = origin + direction * move_distance;
			move_distance = 0f;
			normal = Vector3.zero;
			temp = null;
		}

		// Height is flattened to 0 for both results, so the caller gets a point and wall normal on
		// the ground plane.
		destination.y   = 0f;
		normal.y = 0f;

		return destination;
	}

    //-----------------------
    //アクション状況の設定・取得
    //-----------------------
    /// <summary>
    /// キャラクタのアクション情報を追加.
    /// </summary>
    /// <param name="type">アクションタイプ.</param>
    /// <param name="name">対象のオブジェクト名.</param>
    public static void AddActionInfo(string type, string name)
    {
        // A new name starts with the type already in its list, so the Contains check below adds
        // nothing twice.
        if (!actionInfo.ContainsKey(name))
        {
            List<string> regist = new List<string>();
            regist.Add(type);
            actionInfo.Add(name, regist);
        }

        if (!actionInfo[name].Contains(type))
        {
            actionInfo[name].Add(type);
        }
    }

    /// <summary>
    /// キャラクタのアクション情報を削除.
    /// </summary>
    /// <param name="type">アクションタイプ.</param>
    /// <param name="name">対象のオブジェクト名.</param>
    public static void RemoveActionInfo(string type, string name)
    {
        if (!actionInfo.ContainsKey(name))
        {
            return;
        }

        // Removing the last type leaves an empty list under the name, which still counts in the
        // name total.
        if (actionInfo[name].Contains(type))
        {
            actionInfo[name].Remove(type);
        }
    }

    /// <summary>
    /// キャラクタのアクション情報を取得.
    /// </summary>
    /// <returns><c>true</c>, if action info was gotten, <c>false</c> otherwise.</returns>
    /// <param name="type">アクションタイプ.</param>
    /// <param name="name">対象のオブジェクト名.</param>
    public static bool GetActionInfo(string type, string name)
    {
        bool result = false;
        if (actionInfo.ContainsKey(name) && actionInfo[name].Contains(type))
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// キャラクタのアクション状況をすべて削除.
    /// </summary>
    /// <param name="name">対象のオブジェクト名.</param>
    public static void RemoveActionAll(string name)
    {
        // Only these four types are removed; any other type and the name key itself remain.
        RemoveActionInfo(BattleDefine._action_type_attack, name);
        RemoveActionInfo(BattleDefine._action_type_move, name);
        RemoveActionInfo(BattleDefine._action_type_damage, name);
        RemoveActionInfo(BattleDefine._action_type_dead, name);
    }

    /// <summary>
    /// キャラクタのアクション状況を取得(Object数, Nameを指定した場合は複数数).
    /// </summary>
    /// <returns>オブジェクト数.</returns>
    /// <param name="name">対象のオブジェクト名.</param>
    public static int GetActionInfoCount(string name = null)
    {
        // A null or empty name counts names, empty ones included; otherwise the type count for
        // that name, or 0 if unknown.
        if (string.IsNullOrEmpty(name))
        {
            return actionInfo.Count;
        }
        else
        {
            if (actionInfo.ContainsKey(name))
            {
                return actionInfo[name].Count;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// キャラクタのアクション状況をすべて削除.
    /// </summary>
    public static void CleanupActionInfo()
    {
        foreach(string info in actionInfo.Keys) {
            Debug.Log("####### info is {0}", info);
        }

        // Every name is logged before the whole table is cleared.
        actionInfo.Clear();
    }

    /// <summary>
    /// キャラクターの武器変更.
    /// </summary>
    /// <param name="character">キャラクタインスタンス.</param>
    /// <param name="weapon_name">武器名称.</param>
    public static void SetWeapon(GameObject character, string weapon_name)
    {
        Transform weapon_node = character.transform.Find(weapon_nodename);
        if (weapon_node != null)
        {
            // The search includes inactive objects and the node itself, so the parent check keeps
            // direct children only; matching is by substring, so several children can end up
            // active.
            foreach(Transform c in weapon_node.transform.GetComponentsInChildren<Transform>(true))
            {
                if(c.parent != weapon_node) continue;
                if (!c.name.Contains(weapon_name))
                {
                    c.gameObject.SetActive(false);
                }
                else
                {
                    c.gameObject.SetActive(true);
                }
            }
        }
    }

    //------------------------------------
    //Hpゲージを表示したい状況への対応用
    //------------------------------------
    /// <summary>
    /// プレーヤー、エネミーのHpゲージを任意で表示/非表示対応.
    /// </summary>
    /// <param name="is_active">対象のゲージ表示有無.</param>
    public static void ChangeGaugeActive(bool is_active)
    {
        // Players get an extra true argument that enemies do not; dead characters are handled
        // last.
        ObjectPlayer.ChangeGaugeActive(is_active, true);
        ObjectEnemy.ChangeGaugeActive(is_active);
        ChangeGaugeActiveDeadCharacters(is_active);
    }
    public static void ChangeActiveStateFromAll(bool is_active)
    {
        // An empty list and a null caller mean no character is excluded.
        ChangeActiveStateFromAllExceptTarget(is_active, new List<GameObject>(), null);
    }
    public static void ChangeActiveStateFromAllExceptTarget(bool is_active, List<GameObject> targets, GameObject caller)
    {
        // The current mark is toggled first; then players, enemies and dead characters are
        // updated, skipping any in targets and the caller.
        FieldInterface.getInstance().ChangeCurrentMarkActive(is_active);
        foreach (GameObject target in ObjectPlayer.GetCharacters())
        {
            if (target == null || targets.Contains(target) || (caller != null && caller.Equals(target))) continue;
            ObjectCharacterTemp.GetTemp<CharacterCore>(target).ChangeHideStatus(is_active, false);
        }
        if (ObjectEnemy.GetCharacters() != null && ObjectEnemy.GetCharacters().Length > 0)
        {
            foreach (GameObject target in ObjectEnemy.GetCharacters())
            {
                if (target == null || targets.Contains(target) || (caller != null && caller.Equals(target))) continue;
                ObjectCharacterTemp.GetTemp<CharacterCore>(target).ChangeHideStatus(is_active, false);
            }
        }
        GameObject[] deads = GetDeadCharacters();
        if (deads != null && deads.Length > 0)
        {
            foreach (GameObject target in deads)
            {
                if (target == null || targets.Contains(target) || (caller != null && caller.Equals(target))) continue;
                // Dead characters pass true as the second argument where living ones pass false.
                ObjectCharacterTemp.GetTemp<CharacterCore>(target).ChangeHideStatus(is_active,true);
            }
        }
    }

    public static void ChangeHpGaugeToAllCharacter()
    {
        foreach (GameObject target in ObjectPlayer.GetCharacters())
        {
            if (target == null) continue;
            // Each HP gauge is resized through the cached GaugeController for that character.
            ObjectCharacterTemp.GetTemp<GaugeController>(target).ChangeSizeOfHPGauge();
        }
        if (ObjectEnemy.GetCharacters() != null && ObjectEnemy.GetCharacters().Length > 0)
        {
            foreach (GameObject target in ObjectEnemy.GetCharacters())
            {
                if (target == null) continue;
                ObjectCharacterTemp.GetTemp<GaugeController>(target).ChangeSizeOfHPGauge();
            }
        }
        GameObject[] deads = GetDeadCharacters();
        if (deads != null && deads.Length > 0)
        {
            foreach (GameObject target in deads)
            {
                if (target == null) continue;
                ObjectCharacterTemp.GetTemp<GaugeController>(target).ChangeSizeOfHPGauge();
            }
        }
    }

}
