/*
 * Loads hit-area colliders from the collider asset bundle and caches them by name, starting one
 * asynchronous load for each COLLIDERTYPE name on Start. UseCollider clones a loaded template per
 * character under the key prefix_character_collider, stored in the same dictionary, and
 * ReleaseCollider destroys that clone. A separate list holds one copy of an attack's range
 * collider at each player's position, built once and shown or hidden on request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//=============================================================
//当たり判定のCollider

public class ColliderController : SystemBase<ColliderController>
{
    //当たり判定を格納
    Dictionary<string, Collider> m_collider_list;
    /// <summary>
    /// Copies placed at each player by UseMultipleColliderToTargetPlayer, kept until
    /// ResetMultipleCollider.
    /// </summary>
    List<Collider> m_multiple_collider_list;

    //=============================================================
    //Unity::Start
    void Start()
    {
        //当たり判定を格納
        m_collider_list = new Dictionary<string, Collider>();
        m_multiple_collider_list = new List<Collider>();

        //当たり判定表を参照し、全部のオブジェクトをセットする
        foreach (BattleDefine.COLLIDERTYPE val in Enum.GetValues(typeof(BattleDefine.COLLIDERTYPE)))
        {
            // Queues one load for each COLLIDERTYPE member name.
            CallCollider(val.ToString());
        }

    }

   
    //=============================================================
    //メソッド定義

    public static bool CheckSkillColliderName(SkillSetting skill_setting)
    {
        // Returns true as soon as a range object name exists; the load itself finishes later and
        // may fail.
        bool ret = false;
        if (!string.IsNullOrEmpty(skill_setting.range_object))
        {
            SystemBase<ColliderController>.Instance.CallCollider(skill_setting.range_object);
            ret = true;
        }
        return ret;
    }



    //----------------------------------------
    //当たり判定をロードする
    //----------------------------------------
    public void CallCollider(string collider_name)
    {
        if (string.IsNullOrEmpty(collider_name) == true) { return; }

        // The key exists only after a load completes, so two calls before that start two loads;
        // the second finds the key at the check below and logs a warning.
        if (!m_collider_list.ContainsKey(collider_name))
        {
            StartCoroutine(LoadCollider(collider_name));
        }
    }

    IEnumerator LoadCollider(string collider_name)
    {
        FactoryAssetFromAssetBundle<GameObject> loader = new FactoryAssetFromAssetBundle<GameObject>();


        // The bundle load runs on the BackGroundFrame entity's coroutines while this coroutine
        // polls isLoaded once per frame.
        LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(
            loader.loadAsync(LoaderSetting.collider_asset, collider_name, false, true)
        );

        TryLoop loop = new TryLoop().setMethod(() => { return !loader.isLoaded; });
        while (loop.Next()) { yield return true; }

        if (!m_collider_list.ContainsKey(collider_name) && loader.LoadAsyncResult != null)
        {
            // The layer is set on the loaded asset before cloning, so the clone gets it.
            loader.LoadAsyncResult.layer = Define._layer_Layer3D;
            GameObject col_obj = FactoryPrefab.Create(loader.LoadAsyncResult, gameObject);

            // Templates stay invisible; only their collider shapes are kept.
            col_obj.GetComponent<Collider>().renderer.enabled = false;
            m_collider_list.Add(collider_name, col_obj.GetComponent<Collider>());
           
        }
        else
        {
            // Logged both when the asset failed to load and when another load already stored this
            // name.
            Debug.LogWarning("missing asset.. \nLoadCollider : {0}/ {1}", collider_name, loader.LoadAsyncResult);
        }
    }

    //----------------------------------------
    //ロード済みの当たり判定を使用する
    //----------------------------------------
    public Collider UseCollider(string collider_name, GameObject character, string prefix)
    {
        // For example prefix "atk", character "Hero" and collider "circle" give the key
        // "atk_Hero_circle".
        string name = string.Format("{0}_{1}_{2}", prefix, character.name, collider_name);
        // Returns null while the template has not finished loading.
        if (string.IsNullOrEmpty(collider_name) || !m_collider_list.ContainsKey(collider_name))
            return null;

        //続き、除外中のcollider変数
        if (!m_collider_list.ContainsKey(name))
        {
            //Backでcolliderが作成されていれば、ソレを使用する
            GameObject obj = FactoryPrefab.Create(m_collider_list[collider_name].gameObject, this.gameObject);

            obj.name = name;
            Collider col = obj.GetComponent<Collider>();
            col.renderer.enabled = false;

            // Cached, so repeated calls for the same key return the same clone until
            // ReleaseCollider removes it.
            m_collider_list.Add(name, col);
        }

        return m_collider_list[name];
    }
    //----------------------------------------
    //使用済みの当たり判定を破棄する
    //----------------------------------------
    public void ReleaseCollider(string collider_name, GameObject character, string prefix)
    {
        string name = string.Format("{0}_{1}_{2}", prefix, character.name, collider_name);

        //もしcollider変数が作成されて居れば削除する
        if (m_collider_list.ContainsKey(name))
        {
            // Only clones made by UseCollider match this key, so templates are untouched.
            Destroy(m_collider_list[name].gameObject);
            m_collider_list.Remove(name);
        }
    }


    //----------------------------------------
    //当たり判定のリセット
    //----------------------------------------
    public void ResetCollider()
    {
        // Destroys templates and clones alike; afterwards UseCollider returns null until
        // CallCollider loads again, while the multiple collider list is left as it is.
        foreach (Collider col in m_collider_list.Values)
        {
            Destroy(col.gameObject);
        }
        m_collider_list.Clear();
    }

    //----------------------------------------
    //複数個の当たり判定の使用
    //----------------------------------------
    public List<Collider> UseMultipleCollider()
    {
        return m_multiple_collider_list;
    }

    public bool UseMultipleColliderToTargetPlayer(AttackSetting attack_setting, CharacterSetting character_setting)
    {
        if (string.IsNullOrEmpty(attack_setting.range_object) || !m_collider_list.ContainsKey(attack_setting.range_object))
            return false;

        // Built only while the list is empty; later calls reuse the existing copies and their
        // original positions until ResetMultipleCollider empties it.
        if (m_multiple_collider_list.Count == 0)
        {
            // プレイヤーの生存人数分のコライダーを確保し初期化。
            foreach (GameObject player_object in ObjectPlayer.GetCharacters())
            {
                GameObject col_obj = FactoryPrefab.Create(m_collider_list[attack_setting.range_object].gameObject, LocationEntityBase<Quest>.getInstance().gameObject);
                col_obj.name = string.Format("{0}_{1}", attack_setting.range_object, m_multiple_collider_list.Count);
                col_obj.transform.position = player_object.transform.position;
                col_obj.transform.eulerAngles = player_object.transform.eulerAngles;
                // Only x and z are scaled by the character's rate; e.g. size (2,1,2) with rate 1.5
                // becomes (3,1,3).
                Vector3 size = attack_setting.getRangeSize;
                size.x *= character_setting.getAttackRangeRate;
                size.z *= character_setting.getAttackRangeRate;
                col_obj.transform.localScale = size;
                m_multiple_collider_list.Add(col_obj.GetComponent<Collider>());
            }
        }

        foreach (Collider col in m_multiple_collider_list)
        {
            // Every copy is made visible on each call; ReleaseMultipleCollider hides them again.
            col.renderer.enabled = true;
        }
        return true;
    }

    //----------------------------------------
    //当たり判定を全て非表示にする
    //----------------------------------------
    public void ReleaseMultipleCollider()
    {
        foreach (Collider col in m_multiple_collider_list)
        {
            col.renderer.enabled = false;
        }
    }

    //----------------------------------------
    //当たり判定の初期化
    //----------------------------------------
    public void ResetMultipleCollider()
    {
        // After this the next UseMultipleColliderToTargetPlayer call rebuilds the copies for the
        // current players.
        foreach (Collider col in m_multiple_collider_list)
        {
            Destroy(col.gameObject);
        }
        m_multiple_collider_list.Clear();
    }
}
