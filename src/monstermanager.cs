/*
 * Joins monster master data, read through ISettingGetter, with library and owned-monster records.
 * It also manages the JSON loader components that fill that data on the location's MonsterManager
 * instance. The parameterless JoinOfLibrary and JoinOfHaving fill static lists once and reuse them
 * until ResetLibraryCache or ResetHavingCache empties them. The overloads taking a filter and
 * order build a fresh list on each call. FindMaster, FindTrn and FindTrnLib filter and sort the
 * stores and return null rather than an empty result when nothing matches. Reload replaces the
 * loaders listed by LSUser_MonsterManager and isFinishReload polls them; loadLibraryData refetches
 * library data in a coroutine, drops the library cache and then calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// モンスター関連を緩く一括管理する.
/// </summary>
public class MonsterManager : Lobby_Basic<MonsterManager>
{
    /// <summary>
    /// 図鑑のキャッシュデータ.
    /// </summary>
    private static List<MonsterJoin> listLibrary;

    /// <summary>
    /// 所持のキャッシュデータ.
    /// </summary>
    private static List<MonsterJoin> listHaving;

    /// <summary>
    /// 各モンスター略単位.
    /// </summary>
    public enum ui_parts {
        /// <summary>
        /// Member values 0, 1 and 2 index Attaches, and the member names must match the names of
        /// the game objects passed to AttachGameObject.
        /// </summary>
        UI_parts_card,
        UI_parts_accessory,
        UI_parts_item,
    }

    public override void setMessageTable() {
    }

    //------------------------------
    // キャッシュデータの操作
    //------------------------------
    /// <summary>
    /// 図鑑キャッシュの破棄.
    /// </summary>
    public static void ResetLibraryCache() {
        // Clearing keeps the list instance, and an empty list is what makes the parameterless
        // JoinOfLibrary rebuild on its next call.
        if (listLibrary != null) {
            listLibrary.Clear();
        }
    }
    /// <summary>
    /// モンスター図鑑情報.
    /// 主モンスターから図鑑情報との結合.
    /// </summary>
    public static IEnumerable<MonsterJoin> JoinOfLibrary()
    {
        // Sorts by the index parsed as an integer, so "9" comes before "12" as numbers, unlike
        // FindMaster's default string key; a non-numeric index makes int.Parse throw
        // FormatException once sorting runs.
        Func<MstMonster, object> order = (MstMonster mst) => int.Parse(mst.index);
        
        if (listLibrary == null) {
            listLibrary = new List<MonsterJoin>();
        }

        // The cache is rebuilt only while empty, so if no master exists, or every master has
        // library_id 0, nothing is added and the join is tried again on every call.
        if (listLibrary.Count == 0 && MstMonsterCount() > 0) {
            // Descending by numeric index, so the cached list runs from the highest index to the
            // lowest; FindMaster cannot return null here because the count check above found at
            // least one master.
            var masters = FindMaster(null, order, true);
            // A copied list so List.Find can search it; empty when the library store is null.
            var trns = FindTrnLib();
            foreach (var mst in masters) {
                // Masters with library_id 0 have no library entry and are left out of the join.
                if (mst.library_id == 0) continue;
                // Matches the library record whose index string equals the id; when none matches,
                // lib gets the default value and the master is still joined.
                var trn = trns.Find(obj => obj.index == mst.library_id.ToString());
                if (mst != null) {
                    var j = new MonsterJoin();
                    j.lib = trn;
                    j.mst = mst;            
                    listLibrary.Add(j);
                }
            }
            return listLibrary;
        }
        return listLibrary;
    }
    /// <summary>
    /// モンスター図鑑情報.
    /// 主モンスターから図鑑情報との結合.
    /// </summary>
    /// <param name="filter">モンスター主, 図鑑情報に対するフィルター条件.</param>
    /// <param name="order">モンスター主, 図鑑情報に対する昇順条件.</param>
    /// <param name="isDescending">降順ソートであるか</param>
    public static IEnumerable<MonsterJoin> JoinOfLibrary(Func<MstMonster, bool> filter, Func<MstMonster, object> order, bool isDescending = false)
    {
        Func<MstMonster, bool> pred = filter;
        // Without an order, sorting falls back to the numeric index as in the parameterless
        // overload; unlike it, this overload sorts ascending by default and never reads or fills
        // the cache.
        Func<MstMonster, object> key = order ?? ((MstMonster mst) => int.Parse(mst.index));

        // The same filter is counted first so FindMaster, which returns null on no match, is only
        // called when it yields a list; otherwise an empty list is returned.
        if (MstMonsterCount(pred) > 0) {
            var masters = FindMaster(pred, key, isDescending);
            var trns = FindTrnLib();
            var joins = new List<MonsterJoin>();
            foreach (var mst in masters) {
                if (mst.library_id == 0) continue;
                var trn = trns.Find((obj) => obj.index == mst.library_id.ToString());
                if (mst != null) {
                    var j = new MonsterJoin();
                    j.lib = trn;
                    j.mst = mst;            
                    joins.Add(j);
                }
            }
            return joins;
        }
        return new List<MonsterJoin>();
    }


    /// <summary>
    /// 所持キャッシュの破棄.
    /// </summary>
    public static void ResetHavingCache() {
        if (listHaving != null) {
            listHaving.Clear();
        }
    }
    /// <summary>
    /// モンスター所持情報.
    /// 主モンスターから所持情報との結合.
    /// </summary>
    public static IEnumerable<MonsterJoin> JoinOfHaving()
    {
        Func<MstMonster, object> order = (MstMonster mst) => int.Parse(mst.index);

        if (listHaving == null) {
            listHaving = new List<MonsterJoin>();
        }

        // Same rebuild-while-empty rule as the library cache: the list stays empty and is retried
        // while there are no masters or no owned record matches a master.
        if (listHaving.Count == 0 && MstMonsterCount() > 0) {
            var masters = FindMaster(null, order, true);
            // Owned records drive the loop, so the joined list follows the TrnMonster store's
            // enumeration order; the master sort only decides the order in which Find searches.
            var trns = ISettingGetter<LitJson.JsonData, TrnMonster>.GetAll().Values;
            foreach (var trn in trns) {
                // Links an owned record to the master whose index equals its inventoryId as a
                // string, e.g. inventoryId 105 matches index "105"; records with no such master
                // are dropped.
                var mst = masters.Find((obj) => obj.index == trn.inventoryId.ToString());
                if (mst != null) {
                    var j = new MonsterJoin();
                    j.trn = trn;
                    j.mst = mst;
                    listHaving.Add(j);
                }
            }
        }
        return listHaving;
    }
    /// <summary>
    /// モンスター所持情報.
    /// 主モンスターから所持情報との結合.
    /// </summary>
    /// <param name="filter">モンスター主, 所持情報に対するフィルター条件.</param>
    /// <param name="order">モンスター主, 所持情報に対する昇順条件.</param>
    /// <param name="isDescending">降順ソートであるか</param>
    public static IEnumerable<MonsterJoin> JoinOfHaving(Func<MstMonster, bool> filter, Func<MstMonster, object> order, bool isDescending = true)
    {
        Func<MstMonster, bool> pred = filter;
        // Descending defaults to true here, the opposite of the library overload, yet it only
        // changes master search order; the filter decides which owned records survive, since
        // masters outside it are never found.
        Func<MstMonster, object> key = order ?? ((MstMonster mst) => int.Parse(mst.index));
        if (MstMonsterCount(pred) > 0) {
            var masters = FindMaster(pred, key, isDescending);
            var trns = ISettingGetter<LitJson.JsonData, TrnMonster>.GetAll().Values;
            var joins = new List<MonsterJoin>();
            foreach (var trn in trns) {
                var mst = masters.Find((obj) => obj.index == trn.inventoryId.ToString());
                if (mst != null) {
                    var j = new MonsterJoin();
                    j.trn = trn;
                    j.mst = mst;
                    joins.Add(j);
                }
            }
            return joins;
        }
        return new List<MonsterJoin>();
    }


    //------------------------------
    // 関数群
    //------------------------------
    /// <summary>
    /// Mstモンスターの要素数を取得.
    /// </summary>
    public static int MstMonsterCount(Func<MstMonster, bool> filter = null)
    {
        // A null filter counts every master.
        filter = (filter != null) ? filter : ((f) => true);
        return ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().Values.Count(filter);
    }
    /// <summary>
    /// Trnモンスターの要素数を取得.
    /// </summary>
    public static int TrnMonsterCount()
    {
        return ISettingGetter<LitJson.JsonData, TrnMonster>.GetAll().Values.Count();
    }
    /// <summary>
    /// Trn図鑑の要素数を取得.
    /// </summary>
    public static int TrnLibraryCount()
    {
        return ISettingGetter<JsonData_TrnMonsterLibrary, TrnMonsterLibrary>.GetAll().Values.Count();
    }
    
    /// <summary>
    /// 指定id系列から所持モンスターを取得.
    /// </summary>
    /// <param name="inventoryId">id パーツ系列.</param>
    public static MstMonster getMonster(string inventoryId)
    {
        // A null or empty id logs a warning and returns null.
        if (string.IsNullOrEmpty(inventoryId)) {
            Debug.LogWarning("null inventory: {0}", inventoryId);
            return null;
        }

        // The check uses the dictionary key; an unknown id logs and falls back to the first stored
        // master, and ElementAt(0) throws if the store is empty.
        if (!ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().ContainsKey(inventoryId)) {
            Debug.LogWarning("empty inventory: {0}", inventoryId);
            return ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().ElementAt(0).Value;
        }
        
        // Single throws unless exactly one master's index field equals the id, so dictionary key
        // and index are expected to agree.
        return FindMaster((f) => f.index == inventoryId, null).Single();
    }
    /// <summary>
    /// Mstモンスターの検索.
    /// </summary>
    /// <param name="filter">検索フィルター</param>
    /// <param name="order">並び順</param>
    /// <param name="isDescending">降順かどうか</param>
    public static List<MstMonster> FindMaster(Func<MstMonster, bool> filter, Func<MstMonster, object> order, bool isDescending = false)
    {
        filter = filter ?? ((f) => true);
        // Without an order, masters sort by the index string, e.g. "12" before "9".
        order = order ?? ((f) => f.index);
        // Counting first makes no match return null instead of an empty list, so callers must
        // check for null.
        if ((from c in ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().Values where filter(c) select c).Count() > 0)
        {
            if (isDescending) {
                var query = from c in ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().Values select c;
                query = from c in query where filter(c) select c;
                query = from c in query orderby  order(c) descending select c;
                var results = new List<MstMonster>();
                // Copying into a list runs the deferred query once, so the result no longer
                // follows later changes to the store.
                foreach (var cnd in query) {
                    results.Add(cnd);
                }            
                return results;
            }
            else {
                var query = from c in ISettingGetter<LitJson.JsonData, MstMonster>.GetAll().Values select c;
                query = from c in query where filter(c) select c;
                query = from c in query orderby order(c) select c;
                var results = new List<MstMonster>();
                foreach (var cnd in query) {
                    results.Add(cnd);
                }            
                return results;
            }
        }
        else {
            return null;
        }
    }
    /// <summary>
    /// Trnモンスターの検索.
    /// </summary>
    /// <param name="filter">検索フィルター</param>
    /// <param name="order">並び順</param>
    /// <param name="isDescending">降順かどうか</param>
    public static IEnumerable<KeyValuePair<string, TrnMonster>> FindTrn(Func<KeyValuePair<string, TrnMonster>, bool> filter, Func<KeyValuePair<string, TrnMonster>, object> order, bool isDescending = true)
    {
        filter = filter ?? ((f) => true);
        // Records are key/value pairs, so a filter or order can use the dictionary key as well;
        // the default key is the record's index.
        order = order ?? ((f) => f.Value.index);
        // No match returns null; otherwise the result is a deferred query whose filter and sort
        // run again against the store each time it is enumerated.
        if ((from c in ISettingGetter<LitJson.JsonData, TrnMonster>.GetAll() where filter(c) select c).Count() > 0)
        {
            if (isDescending) {
                var query = from c in ISettingGetter<LitJson.JsonData, TrnMonster>.GetAll() where filter(c) select c;
                query = from c in query orderby  order(c) descending select c;
                return from c in query select c;
            }
            else {
                var query = from c in ISettingGetter<LitJson.JsonData, TrnMonster>.GetAll() where filter(c) select c;
                query = from c in query orderby  order(c) select c;
                return from c in query select c;
            }
        }
        else {
            return null;
        }
    }
    /// <summary>
    /// Trn図鑑情報取得.
    /// </summary>
    static private List<TrnMonsterLibrary> FindTrnLib()
    {
        var jTrn = ISettingGetter<JsonData_TrnMonsterLibrary, TrnMonsterLibrary>.GetAll();
        // A null store gives an empty list; otherwise the values are copied into a new list on
        // each call.
        return jTrn != null ? new List<TrnMonsterLibrary>(jTrn.Values) : new List<TrnMonsterLibrary>();
    }
    /// <summary>
    /// Trn図鑑情報.
    /// </summary>
    /// <param name="filter">検索フィルター</param>
    /// <param name="order">並び順</param>
    /// <param name="isDescending">降順かどうか</param>
    public static List<TrnMonsterLibrary> FindTrnLib(Func<TrnMonsterLibrary, bool> filter, Func<TrnMonsterLibrary, object> order, bool isDescending = true)
    {
        filter = filter ?? ((f) => true);
        order = order ?? ((f) => f.index);
        // Each FindTrnLib() call copies the store, so this overload copies it twice, once to count
        // and once to query; no match returns null.
        if ((from c in FindTrnLib() where filter(c) select c).Count() > 0)
        {
            if (isDescending) {
                var query = from c in FindTrnLib() where filter(c) select c;
                query = from c in query orderby  order(c) descending select c;
                var results = new List<TrnMonsterLibrary>();
                foreach (var cnd in query) {
                    results.Add(cnd);
                }
                return results;
            }
            else {
                var query = from c in FindTrnLib() where filter(c) select c;
                query = from c in query orderby  order(c) select c;
                var results = new List<TrnMonsterLibrary>();
                foreach (var cnd in query) {
                    results.Add(cnd);
                }
                return results;
            } 
        }
        else {
            return null;
        }
    }


    //------------------------------
    // マスター情報のロード. <=
    //------------------------------
    /// <summary>
    /// ロードの状態を格納.
    /// </summary>
    public List<ILoadStreamUser> loader = new List<ILoadStreamUser>();

    /// <summary>
	/// マスターロード前提としている.
	/// </summary>
    protected override ILoadStreamUserCollection<MonsterManager> getLSUserCollectionClass()
    {
        // The lazily built collection is cast back to the interface the base class expects.
        return collection as ILoadStreamUserCollection<MonsterManager>;
    }

    private object _collection;
    private object collection
    {
        get {
            if (_collection == null) {
                // Created on first use and bound to the game object of the location's
                // MonsterManager instance, where the loader components are added and removed.
                _collection = new LSUser_MonsterManager<MonsterManager>() { gameObject = LocationEntityBase<MonsterManager>.getInstance().gameObject };
            }
            return _collection;
        }
    }

    /// <summary>
    /// 即時リロードせやなな.
    /// </summary>
    public bool isReloaded = true;

    /// <summary>
    /// UI パーツのアタッチ要素.
    /// </summary>
    public List<GameObject> Attaches = new List<GameObject>() { null, null, null };


    private void _Reload()
    {
        Debug.Log("call MonsterManager.Reload...");
        // loader is refilled with only this reload's loaders, and isFinishReload waits on exactly
        // these.
        loader.Clear();
        var uList = collection as LSUser_MonsterManager<MonsterManager>;
        foreach (var Type in uList.ReloadList())
        {
            var component = uList.gameObject.GetComponent(Type);
            if (component != null) {
                // DestroyImmediate removes the old loader of the same type at once, so
                // AddComponent below leaves a single component of that type for GetComponent to
                // find.
                GameObject.DestroyImmediate(component);
            }
            // Adding the component starts its load; the cast yields null for a type that is not an
            // ILoadStreamUser, which isFinishReload counts as unfinished.
            loader.Add(uList.gameObject.AddComponent(Type) as ILoadStreamUser);
        }
    }
    private void _ReloadMinimum()
    {
        Debug.Log("call MonsterManager.Reload minimum...");
        loader.Clear();
        var uList = collection as LSUser_MonsterManager<MonsterManager>;
        // Only the user data loader, the narrowest of the lists in LSUser_MonsterManager.
        foreach (var Type in uList.MinimumReloadList())
        {
            var component = uList.gameObject.GetComponent(Type);
            if (component != null) {
                GameObject.DestroyImmediate(component);
            }
            loader.Add(uList.gameObject.AddComponent(Type) as ILoadStreamUser);
        }
    }

    /// <summary>
    /// ロード終わってすかね.
    /// </summary>
    public bool isFinishReload()
    {
        // Before any reload the list is empty: the loaders of the location's first load are checked.
        // A loader waiting on a relogin or a retry is not finished.
        var list = loader.Count == 0 ? getLSUserCollectionClass().List().Select(c => GetComponent(c) as ILoadStreamUser) : loader;
        // All returns true on an empty list.
        return list.All((c) => c != null && c.isLoaded() && c.isUnRecovering());
    }


    //------------------------------
    // ロードデータをリロードする.
    //------------------------------
    /// <summary>
    /// マスターからロードして.
    /// モンスター管理内でシーン遷移したい場合.
    /// </summary>
    /// <param name="isNormalReload">
    /// <para>通常のロード. false なら最小限のロード.</para>
    /// 新たなロードが不要なシーンもあるので.
    /// </param>
    public static void Reload(bool isNormalReload = false)
    {
        // The default false runs the minimum reload of user data only; true also reloads deck
        // data.
        if (isNormalReload) {
            LocationEntityBase<MonsterManager>.getInstance()._Reload();
        }
        else {
            LocationEntityBase<MonsterManager>.getInstance()._ReloadMinimum();
        }
        // The flag is set as soon as the loaders are replaced, not when they finish, so completion
        // has to be polled with isFinishReload; loadLibraryCoroutine sets it back to false.
        LocationEntityBase<MonsterManager>.getInstance().isReloaded = true;
    }

    /// <summary>
    /// エンティティにゲームオブジェクトを追加する.
    /// </summary>
    public void AttachGameObject(VALVORIASendMessageTelegram args)
    {
        // The game object's name must be an exact ui_parts member name, e.g. "UI_parts_item" gives
        // index 2; any other name makes Enum.Parse throw ArgumentException.
        var index = (int)Enum.Parse(typeof(MonsterManager.ui_parts), args.gameObject.name);
        // Attaches starts with three slots, one per ui_parts member, so attaching the same name
        // again replaces the earlier object.
        Attaches[index] = args.gameObject;
    }

    /// <summary>
    /// 制御部の要素を返却.
    /// </summary>
    /// <param name="type">アタッチ要素.</param>
    static public GameObject getObject(MonsterManager.ui_parts type)
    {
        // Returns null with a warning only when the index is past the end of the list; a slot
        // still holding null reaches Instantiate, so CheckAttachUIParts can be called first.
        if (LocationEntityBase<MonsterManager>.getInstance().Attaches.Count <= (int)type) {
            Debug.LogWarning("getObject. missing @{0}, {1}/ {2}", type, (int)type, LocationEntityBase<MonsterManager>.getInstance().Attaches.Count);
            return null;
        }
        // Each call returns a new clone that the caller owns; the registered object itself is
        // never handed out.
        return MonoBehaviour.Instantiate( LocationEntityBase<MonsterManager>.getInstance().Attaches.ElementAt<GameObject>((int)type) ) as GameObject;
    }
    static public bool CheckAttachUIParts()
    {
        bool isValid = true;
        // True only when every ui_parts slot holds an object; the loop stops at the first empty
        // slot, and ElementAt throws if Attaches has fewer entries than the enum.
        foreach (MonsterManager.ui_parts obj in Enum.GetValues(typeof(MonsterManager.ui_parts))) {
            if (LocationEntityBase<MonsterManager>.getInstance().Attaches.ElementAt((int)obj) == null) {
                isValid = false;
                break;
            }
        }
        return isValid;
    }


    /// <summary>
    /// モンスター図鑑の全てを取得.
    /// </summary>
    public static void loadLibraryData(Action callback)
    {
        // Unity's bool conversion is false when no instance exists or it was destroyed; then
        // nothing starts and callback is never called.
        if (LocationEntityBase<MonsterManager>.getInstance()) {
            LocationEntityBase<MonsterManager>.getInstance().StartCoroutine(LocationEntityBase<MonsterManager>.getInstance().loadLibraryCoroutine(callback));
        }
    }

    /// <summary>
    /// 毎回通信してすよ.
    /// </summary>
    private IEnumerator loadLibraryCoroutine(Action callback)
    {
        var loaders = new List<ILoadStreamUser>();
        var loads = new Type[] { 
            typeof(LoadJsons_EquipLibrary), 
            typeof(LoadJsons_TrnMonsterLibrary), 
        };

        foreach (var type in loads) {
            var component = gameObject.GetComponent(type);
            // Destroy is deferred to the end of the frame, so the old and new loader of a type sit
            // on the object together until then; the new ones are tracked through the local list.
            if (component) {
                Destroy(component);
            }
            loaders.Add(gameObject.AddComponent(type) as ILoadStreamUser);
        }

        // Yields once per frame until every loader reports loaded; unlike isFinishReload it does
        // not check isUnRecovering, and it keeps looping while any loader stays unloaded.
        while (!loaders.All(c => c.isLoaded()))
        {
            yield return true;
        }
        // The cached library join is dropped, so the next join reads the data just fetched.
        ResetLibraryCache();
        // Clears the flag that Reload sets; callback must not be null, since Invoke on null
        // throws.
        isReloaded = false;
        callback.Invoke();
        yield break;
    }
}


/// <summary>
/// マスターからロードしてすよ.
/// </summary>
public class LSUser_MonsterManager<T>: ILoadStreamUserCollection<T>
{
    /// <summary>
    /// Returned by List() but by neither reload list, so _Reload and _ReloadMinimum never replace
    /// these loaders.
    /// </summary>
    private Type[] MasterList = {
        // master.
        typeof(LoadJsons_MstDefines),
        typeof(LoadJsons_MstMonster),
        typeof(LoadJsons_MstBuildUp),
        typeof(LoadJsons_MstGrowCoef),
        typeof(LoadJsons_MstExpTable),
        typeof(LoadJsons_MstItem),
        typeof(LoadJsons_MstEquip),
        typeof(LoadJsons_RaidSlayerList),
        typeof(LoadJsons_RaidSlayerEquipList),
        typeof(LoadJsons_EvolutionMaterial),
        typeof(LoadJsons_EvolutionMaterialInfo),
        typeof(LoadJsons_InventoryEvolution),
        typeof(LoadJsons_AbilitySetting),
        typeof(LoadJsons_SkillSetting),
        typeof(LoadJsons_ComboSkillSetting),
        typeof(LoadJsons_EquipEffect),
        typeof(LoadJsons_MstEquipBuildUp),
        typeof(LoadJsons_MstEquipExpTable),

        typeof(LoadJsons_MstEnemy),
        
        // velterel_jsons
        typeof(LoadJsons_VoiceBundleNamesetting),
        typeof(LoadJsons_MonsterProfile),
        typeof(LoadJsons_CardExplaine),
    };

	/// <summary>
	/// Master loaders plus ReloadList, which itself includes MinimumReloadList, so each narrower
	/// list is contained in the wider one.
	/// </summary>
	public override Type[] List() {
        return MasterList.Concat(ReloadList()).ToArray();
    }
    /// <summary>
    /// Deck data plus the minimum user data loader, used by a normal Reload.
    /// </summary>
    public Type[] ReloadList() {
        return new Type[] { 
            typeof(LoadJsons_GetDeckDataAll),
        }.Concat( MinimumReloadList() ).ToArray();
    }
    /// <summary>
    /// A new array is built on each call, so a caller may change it without affecting later calls.
    /// </summary>
    public Type[] MinimumReloadList() {
        return new Type[] { 
            typeof(LoadJsons_GetAllUserDataList),
        };
    }
}
