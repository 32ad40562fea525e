using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Xml.Serialization;

using System.Linq;


#if UNITY_EDITOR
using UnityEditor;
#endif

//================================
// WWW.LoadFromCacheOrDownload 対策
//================================


public class AssetBundleCacheIOWWW: MonoBehaviour{
[SerializeField]
    // 二重実行チェック
    bool startClearWwwAssetCache = false;
    [SerializeField]
    bool runClearWwwAssetCache = false;
    [SerializeField]
    IEnumerator current_running = null;
    [SerializeField]
    UnloadAllAndCacheClearResult clearResult = null;
    [SerializeField]
    public SaveData_ClearWwwAssetCache lastCacheSavedata = null;

    public static AssetBundleCacheIOWWW instance = null;
	void Awake(){
		instance = this;
	}
	void OnDestroy(){
        instance = null;
    }

    // 終了したときにtrue
    public bool isActive { get {return clearResult == null &&(lastCacheSavedata == null || 0 < lastCacheSavedata.Infos.Length ); } }
    void Update(){
    	if(current_running != null && current_running.MoveNext() == false){
    		Debug.Log("4. wwwCacheClearFromSavedata. isClearCacheFinished");
    		clearResult = null;
    		startClearWwwAssetCache = false;
            current_running = null;
    	}
    }

    static SaveGame  cacheSaveInstance {get { return LocationDefault<BackGroundFrame>.getSaveInstance() == null ? (SaveGame)null : LocationDefault<BackGroundFrame>.getSaveInstance();}}
    static SaveData_ClearWwwAssetCache cacheSaveRead{
        get{
            if(cacheSaveInstance != null){
                var save = cacheSaveInstance.Read<SaveData_ClearWwwAssetCache>();
                if(save == null){
                    save = new SaveData_ClearWwwAssetCache();
                    cacheSaveInstance.Store<SaveData_ClearWwwAssetCache>(save);
                }
                if(instance)instance.lastCacheSavedata = save;
                return save;
            }
            return null;
        }
    }
    static void cacheSaveStore(SaveData_ClearWwwAssetCache save){
        if(instance)instance.lastCacheSavedata = save;
        cacheSaveInstance.Store<SaveData_ClearWwwAssetCache>(save);
    }
    //==============================================================
    // preload での assetbundle から得た webplayer 動的２重読み込み対策
    //==============================================================

    public class UnloadAllAndCacheClearResult{
        public bool isFinish = false;
        public bool isReady = false;
        // 重複抑止ディクショナリ
        public Dictionary<string, bool> wwwclearlist = new Dictionary<string, bool>();
    }

    public static UnloadAllAndCacheClearResult ClearWwwAssetCache(string url,int Version, string Name){
        var cache = cacheSaveRead;
        if(cache != null){
            List<ClearWwwAssetCacheInfo> infos = cache.Infos == null ? new List<ClearWwwAssetCacheInfo>() : cache.Infos.ToList();
            infos.Add (new ClearWwwAssetCacheInfo(){Url=url, Version=Version, Name=Name});
            cache.Infos = infos.ToArray();
            cacheSaveStore(cache);
            Debug.Log("1. SaveData_ClearWwwAssetCache");
        }else{
            Debug.LogWarning("1. missing ClearWwwAssetCache cacheSave: {0} / cacheSaveInstance: {1}",cacheSaveRead, cacheSaveInstance);
        }
        return new UnloadAllAndCacheClearResult(){isFinish = true, isReady=true};
    }
    public UnloadAllAndCacheClearResult Execute(){
        Debug.Log("1. wwwCacheClearFromSavedata. start");
        // 実行
        this.startClearWwwAssetCache = true;

        clearResult = new UnloadAllAndCacheClearResult();
        var cache = cacheSaveRead;
        if(cache != null && cache.Infos != null){
            clearResult.isReady = true;
            Debug.Log("3. WwwCacheClearFromSavedata");
            this.current_running = _ClearWwwAssetCache (cache.Infos, clearResult);
        }else{
            Debug.LogWarning("3. missing WwwCacheClearFromSavedata");
            clearResult.isFinish = true;
        }
        return clearResult;
    }

    static object lockClearWwwAssetCache = new object();
    IEnumerator _ClearWwwAssetCache(ClearWwwAssetCacheInfo[] infos, UnloadAllAndCacheClearResult result){
        //動的読み込みで二重読み込みするため、予め全部クリアしちゃう対策

        if(LoaderSetting.instance.USING_ONETIME_CACHECLEAR == false){ result.isFinish = true; yield break;}
        if(LoaderSetting.instance.USING_ASSETBUNDLE_DLFROM_WWW){ result.isFinish = true; yield break; }
        if(this.runClearWwwAssetCache){ result.isFinish = true; yield break;}
        this.runClearWwwAssetCache = true;

        foreach(var s in infos){
            var e = ClearCacheEnumerator(s, result);
            while(e.MoveNext()){ yield return true; }
        }
        result.isFinish = true;
        this.runClearWwwAssetCache = false;

        yield return true;
    }
    public IEnumerator ClearCacheEnumerator(ClearWwwAssetCacheInfo s, UnloadAllAndCacheClearResult result) {
        if (result != null && result.wwwclearlist.ContainsKey(s.Url + "@" + s.Name) == false) {
            result.wwwclearlist.Add(s.Url + "@" + s.Name, false);

            // 読み込み数が上限に達した時に二重ロードしないために1フレーム以上空ける処理
            if (!string.IsNullOrEmpty(s.Url)) {
                if (LoaderSetting.instance.ClearWwwAssetCacheTime > 0f) {
                    yield return new WaitForSeconds(LoaderSetting.instance.ClearWwwAssetCacheTime);
                }

                lock (lockClearWwwAssetCache) {
                    while (Caching.ready == false){
                        yield return true;
                    }
                    WWW r = WWW.LoadFromCacheOrDownload(s.Url, s.Version, 1);
                    r.threadPriority = LoaderSetting.instance.ASSETBUNDLE_PRIORITY_OF_CLEAR;
                    while(r.isDone == false && r.error == null){ yield return true; }

                    r.Dispose();
                    r = null;
                }
            }
            // キャッシュクリア完了したものから消していく
            DeleteClearWwwAssetCache(s.Url, s.Name);

            if (result.wwwclearlist.ContainsKey(s.Url + "@" + s.Name)) {
                result.wwwclearlist[s.Url + "@" + s.Name] = true;
            }
        }
    }
    static void DeleteClearWwwAssetCache(string url,string Name){
        var cache = cacheSaveRead;
        if(cache != null){
            List<ClearWwwAssetCacheInfo> infos = cache.Infos == null ? new List<ClearWwwAssetCacheInfo>() : cache.Infos.ToList();
            for(int i=0;i<infos.Count;i++){
                if(infos[i].Name == Name && infos[i].Url == url){
                    infos.RemoveAt(i);
                    break;
                }
            }
            cache.Infos = infos.ToArray();
            cacheSaveStore(cache);
        }else{
            Debug.LogWarning("2. missing DeleteClearWwwAssetCache");
        }
    }
}
