/*
 * Loads Unity asset bundles from a local cache or from decrypted bytes, as the asset-bundle
 * handler behind ExecuteAction. ExecuteAction checks that the downloaded WWW's main asset can be
 * read, then starts ExtensionCoroutineAction on the BackGroundFrame instance. For NoEncrypt
 * bundles that coroutine hands the bundle straight to the callback; otherwise it copies the main
 * asset as a TextAsset, unloads the downloaded bundle and rebuilds a bundle from those bytes,
 * through LoadFromLocalEnc for onetime bundles or through getAssetBundleFromByte otherwise. Those
 * routes end in Execute_LoadFromLocalEnc or Execute_LoadFromLocalCache, which report completion
 * through a chained callback and the isLoaded and isDone flags of a CreateRequestFromByte. The
 * finished bundle is kept in AssetBundleDLFromXML's entity table under the bundle name plus
 * ".CreateRequestFromByte", and progress text is appended to that instance's mGUIMessage.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadAssetBundle : ILoadStreamingAssets {
    
    /// <summary>
    /// Kinds of load failure that the isError helpers detect by matching text; none has no entry in
    /// errors.
    /// </summary>
    public enum Error {
        none,
        /// <summary>
        /// 名前がかぶり
        /// </summary>
        already,
        /// <summary>
        /// CRC値が違う
        /// </summary>
        crcmismatch,
        /// <summary>
        /// 再ビルドの要求
        /// </summary>
        rebuild,
    }

    /// <summary>
    /// Message fragments that are searched for inside WWW error text; looking up Error.none here
    /// would throw KeyNotFoundException because it has no entry.
    /// </summary>
    public static System.Collections.Generic.Dictionary<Error, string> errors = new System.Collections.Generic.Dictionary<Error, string> {
        {Error.already,"same name is already loaded"},
        {Error.crcmismatch,"CRC Mismatch"},
        {Error.rebuild, "Rebuild the AssetBundle"},
    };

    public enum progress {
        Decryption,
        Encryption,
        Loading,
        Caching
    }

    /// <summary>
    /// Every stage maps to the same text, so the stage changes nothing visible.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<progress, string> PROCESSING_MESSAGE = new System.Collections.Generic.Dictionary<progress, string> {
        {progress.Decryption, "now loading..."},
        {progress.Encryption, "now loading..."},
        {progress.Loading, "now loading..."},
        {progress.Caching, "now loading..."},
    };

    /// <summary>
    /// エラーにダブリロードが含まれるか
    /// </summary>
    /// <param name="mes"></param>
    /// <returns></returns>
    public static bool isErrorAllreadyLoaded(string mes) {
        // Null or empty text returns false instead of reaching Contains; otherwise any ordinal,
        // case-sensitive occurrence of the fragment counts, so "x: same name is already loaded
        // (y)" returns true.
        return string.IsNullOrEmpty(mes) ? false : mes.Contains(errors[Error.already]);
    }

    /// <summary>
    /// エラーにCRC不一致が含まれるか
    /// </summary>
    /// <param name="mes"></param>
    /// <returns></returns>
    public static bool isErrorCrcMismatch(string mes) {
        return string.IsNullOrEmpty(mes) ? false : mes.Contains(errors[Error.crcmismatch]);
    }

    /// <summary>
    /// Same rule as the two helpers above, matching "Rebuild the AssetBundle".
    /// </summary>
    public static bool isErrorRebuild(string mes) {
        return string.IsNullOrEmpty(mes) ? false : mes.Contains(errors[Error.rebuild]);
    }

    /// <summary>
    /// Reads the setting on every access, so a changed LoaderSetting value takes effect on the next
    /// read.
    /// </summary>
    public static LoadAssetBundle.CreateFrom usingCreateFromType {
        get {
            return LoaderSetting.instance.USING_ASSETBUNDLE_CREATEFROMTYPE;
        }
    }
    /// <summary>
    /// Execute_LoadFromLocalCache sends Memory, NoEncrypt and any unlisted value to
    /// CreateFromMemory through its default case; File goes to CreateFromWWW for onetime bundles
    /// and to CreateFromFile otherwise.
    /// </summary>
    public enum CreateFrom {
        NoEncrypt,
        File,
        Memory,
        WWW
    }

    /// <summary>
    /// Fetched from the BackGroundFrame singleton on each access rather than stored.
    /// </summary>
    private static UILabel progress_view_object {
        get {
            return LocationEntityBase<BackGroundFrame>.getInstance().progress_view_object;
        }
    }

    public static void setProgress(progress type) {
    }

    public static void clearProgress() {
    }

    /// <summary>
    /// キャッシュ情報からアセットバンドルを取り出す
    /// </summary>
    /// <param name="createrequest"></param>
    /// <returns></returns>
    private IEnumerator getAssetBundleFromByte(CreateRequestFromByte createrequest) {
        // A no-op that Execute_LoadFromLocalCache extends on its own copy, since delegates are
        // immutable; completion flags come from the steps appended there, not from this lambda.
        System.Action callback = () => { };

        // Only used in the progress log lines; it is built from wwwFactoryCache rather than from
        // createrequest.
        var checkpath = AssetBundleCacheIO.cacheFilePath(wwwFactoryCache.from.assetbundle, wwwFactoryCache.from.assetbundle.onetime);

        mGUIMessage += string.Format("     4-2-1-1. getAssetBundleFromByte.step1 ...{0}\n", createrequest.fromkey);

        var cur = createrequest.fromtype;

        // Storing starts here, before any existing cache entry is cleared below, and its
        // completion is only awaited after that clearing.
        var fromBytes = AssetBundleCacheIO.Store(wwwFactoryCache);

        mGUIMessage += string.Format("     4-2-1-4. File.Exists ...status: {0}, Exists? {1}\npath : {2}", wwwFactoryCache.from.assetbundle, System.IO.File.Exists(checkpath), checkpath);

        // When a cache entry already exists, ClearCacheEnumerator is driven step by step inside
        // this coroutine, yielding once per step, so the clearing finishes before the local load
        // begins.
        if (AssetBundleCacheIO.cacheExists(createrequest.from.assetbundle)) {
            var clearres = new AssetBundleCacheIOWWW.UnloadAllAndCacheClearResult();
            ClearWwwAssetCacheInfo clearInfo = new ClearWwwAssetCacheInfo();
            // The URL and version identify the cache entry; they are the same values CreateFromWWW
            // later gives LoadFromCacheOrDownload.
            clearInfo.Url = AssetBundleCacheIO.getWWWPath(wwwFactoryCache);
            clearInfo.Version = wwwFactoryCache.ContainsVersion;
            clearInfo.Name = createrequest.from.assetbundle.name;
            Debug.Log("clear cache @ {0}/ {1}/ \n{2}", clearInfo.Name, clearInfo.Version, clearInfo.Url);
            var cacheresult = AssetBundleCacheIOWWW.instance.ClearCacheEnumerator(clearInfo, clearres);
            while (cacheresult.MoveNext()) { yield return true; }
        }

        // The local load must not start until the store reports isFinish, because the load reads
        // what the store wrote.
        while (!fromBytes.isFinish) {
            yield return true;
        }

        mGUIMessage += string.Format("     4-2-1-5. File.Exists.end ...path:{0}, Exists? {1}\n", wwwFactoryCache.from.assetbundle, System.IO.File.Exists(checkpath));

        if (develop) { Debug.Log("* start at memory .LoadFromLocalCache"); }
        // Setting this order makes CreateFromWWW skip its cache-missing check, since this path has
        // just stored the cache itself.
        createrequest.order = CreateRequestFromByte.Order.getAssetBundleFromByte;
        // attach_onerror is static and still receives the latest handler, but each load passes
        // its own handler below. A CRC mismatch, duplicate-load or rebuild error goes to recovery
        // and stops. Any other error retries the local-cache load once with the same request and
        // callback, then goes to recovery.
        System.Action<WWW> localOnError = null;
        // localOnError is declared before it is assigned so the lambda can pass itself to the
        // retry call; retried is captured once, so both attempts share it.
        bool retried = false;
        // Storing the handler in the static field as well lets the static OnError reach it; each
        // newer request overwrites it.
        attach_onerror = localOnError = (w) => {

            mGUIMessage += string.Format("     4-2-2-999. LoadFromLocalCache.error.overide  ...{0}\n error:{1}\n", createrequest.fromkey, w.error);

            // The checks run in a fixed order: CRC mismatch, then duplicate load, then rebuild or
            // an already used retry; each of these reports through LoadRecoverActions.toError and
            // returns.
            if (isErrorCrcMismatch(w.error)) {
                Debug.LogError("CRC Mismatch Error! name: {0},  url : {1}", createrequest.from.assetbundle.name, w.url);
                LoadRecoverActions.toError(null);
                return;
            }
            if (isErrorAllreadyLoaded(w.error)) {
                Debug.LogError("AllreadyLoadedError! name: {0},  url : {1}", createrequest.from.assetbundle.name, w.url);
                LoadRecoverActions.toError(null);
                return;
            }
            if (isErrorRebuild(w.error) || retried) {
                Debug.LogError("LoadFromLocalCache Error! name: {0},  url : {1}", createrequest.from.assetbundle.name, w.url);
                LoadRecoverActions.toError(null);
                return;
            }
            retried = true;

            Execute_LoadFromLocalCache(createrequest, wwwFactoryCache, callback, localOnError);
        };
        mGUIMessage += string.Format("     4-2-1-6. start Execute_LoadFromLocalCache... {0}\n", wwwFactoryCache.from.assetbundle.name);
        // This first attempt passes this request's own handler, so a failure reaches the handler
        // built for this request.
        Execute_LoadFromLocalCache(createrequest, wwwFactoryCache, callback, localOnError);

        // isLoaded is set only by the completion step that Execute_LoadFromLocalCache appends to
        // the callback.
        while (!createrequest.isLoaded) {
            yield return true;
        }

        mGUIMessage += string.Format("     4-2-2-9. wait Execute_LoadFromLocalCache... {0}\n", wwwFactoryCache.from.assetbundle.name);
    }

    private static Action<WWW> attach_onerror;

    /// <summary>
    /// Forwards to whatever handler getAssetBundleFromByte stored last.
    /// </summary>
    private static void OnError(WWW w) {
        attach_onerror(w);
    }

    /// <summary>
    /// 暗号化モードで読み込む LoadFromLocalCacheのLoadFromMemory()を暗号化用のLoadAssetBundleに差し替える
    /// </summary>
    /// <param name="wwwFactoryCache"></param>
    /// <param name="callback"></param>
    /// <param name="onerror"></param>
    /// <param name="read"></param>
    public static CreateRequestFromByte LoadFromLocalEnc(WWWFactory wwwFactoryCache, System.Action callback = null, System.Action<WWW> onerror = null, System.Func<byte[]> read = null) {

        // The default reader reads the encrypted cache file (cacheFilePath with true) each time it
        // is invoked; Execute_LoadFromLocalEnc invokes it twice, once to decrypt and once for the
        // logged length.
        if (read == null) {
            read = () => { return System.IO.File.ReadAllBytes(AssetBundleCacheIO.cacheFilePath(wwwFactoryCache.from.assetbundle, true)); };
        }

        var request = new CreateRequestFromByte() {
            fromtype = wwwFactoryCache.from.assetbundle.createfrom,
            from = wwwFactoryCache.from,
            order = CreateRequestFromByte.Order.LoadFromLocalEnc
        };

        (wwwFactoryCache.from as ILoadAssetBundleUser).isDecryption = true;

        // If callback is null, += yields just this lambda, so isDone is still set when loading
        // completes.
        callback += () => {
            request.isDone = true;
        };

        return Execute_LoadFromLocalEnc(request, wwwFactoryCache, callback, onerror, read);
    }


    /// <summary>
    /// Decrypts the bytes from read using the bundle name as key and builds a bundle from memory. A
    /// coroutine on the requester waits for that request before it stores the bundle and runs the
    /// callbacks. When no encrypted file exists, the callbacks run at once and no bundle is set.
    /// </summary>
    private static CreateRequestFromByte Execute_LoadFromLocalEnc(CreateRequestFromByte createrequest, WWWFactory wwwFactory, System.Action callback = null, System.Action<WWW> onerror = null, System.Func<byte[]> read = null) {
        // Marks the requester's cache as loaded, or reports through OnError when the requester is
        // not an ILoadAssetBundleUser.
        System.Action finishCallback = () => {
            var userRequest = createrequest.from as ILoadAssetBundleUser;
            if (userRequest != null) {
                userRequest.isCacheLoaded = true;
            } else {
                createrequest.from.OnError("don't cast for ILoadAssetBundleUser....");
            }
        };
        // Made non-null before chaining, so the order is the caller's callback (which sets isDone
        // in LoadFromLocalEnc) and then finishCallback.
        callback = callback ?? new System.Action(() => { });
        callback += finishCallback;

        onerror = onerror ?? ((w) => { callback(); });

        Debug.Log("* check CreateFrom.Memory : {0}/ {1}/ {2}", createrequest.isDone, createrequest.order, createrequest.assetBundle);
        System.Action load;

        if (wwwFactory.from.assetbundle.isEncExists()) {
            Debug.Log("* start at CreateFrom.Memory");

            // CreateFromMemory returns an asynchronous request; the bundle is read only after
            // checkReqIsDone sees it done.
            var tmp = AssetBundle.CreateFromMemory(ECC_Encryption.Decryption(read(), wwwFactory.from.assetbundle.name, false));
            if (tmp != null) {
                load = () => {
                    Debug.Log("* get from CreateFrom.Memory @ {0}", tmp.assetBundle);
                    (wwwFactory.from as ILoadAssetBundleUser).isDecryptionFinish = true;
                    (wwwFactory.from as ILoadAssetBundleUser).assetbundle.assetbundle = tmp.assetBundle;
                    // The setter stores the bundle in the shared entity table, so it must run
                    // before callback and isLoaded so that waiters already find it.
                    createrequest.assetBundle = tmp.assetBundle;
                    callback();
                    // isLoaded is set after callback, so code waiting on it sees isDone and
                    // isCacheLoaded already true.
                    createrequest.isLoaded = true;
                    Debug.Log("* loaded at CreateFrom.Memory ...{0}/ {1}/ {2}/ {3}", read().Length, tmp.progress, tmp.isDone, createrequest.assetBundle);
                    tmp = null;
                };
                // The coroutine runs on the requesting component, so it stops if that component's
                // object is destroyed.
                createrequest.from.StartCoroutine(checkReqIsDone(tmp, load));
            }
        } else {
            Debug.Log("* not load createrequest");
            callback();
            createrequest.isLoaded = true;
        }

        return createrequest;
    }

    /// <summary>
    /// ローカルで出力先だったキャッシュだった場合、直接見る
    /// </summary>
    /// <param name="wwwFactoryCache"></param>
    /// <param name="callback"></param>
    /// <param name="onerror"></param>
    public static CreateRequestFromByte LoadFromLocalCache(WWWFactory wwwFactoryCache, System.Action callback = null, System.Action<WWW> onerror = null) {

        if (develop) { Debug.Log("* start at local .LoadFromLocalCache"); }
        // The order recorded here tells CreateFromWWW to check that a cache exists before loading.
        var request = new CreateRequestFromByte() {
            fromtype = wwwFactoryCache.from.assetbundle.createfrom,
            from = wwwFactoryCache.from,
            order = CreateRequestFromByte.Order.LoadFromLocalCache
        };

        // Runs first in the chain that Execute_LoadFromLocalCache builds, so isDone becomes true
        // before isCacheLoaded and isLoaded.
        callback += () => {
            request.isDone = true;
        };

        (wwwFactoryCache.from as ILoadAssetBundleUser).isDecryption = false;

        // The returned request is not loaded yet; callers wait on its isLoaded or isDone.
        return Execute_LoadFromLocalCache(request, wwwFactoryCache, callback, onerror);

    }

    /// <summary>
    /// Builds the chain: the caller's callback, then finishCallback, then isLoaded = true. Without
    /// a caller handler, errors just run that chain, so the request still completes with whatever
    /// bundle was set.
    /// </summary>
    private static CreateRequestFromByte Execute_LoadFromLocalCache(CreateRequestFromByte createrequest, WWWFactory wwwFactory, System.Action callback = null, System.Action<WWW> onerror = null) {

        System.Action finishCallback = () => {
            var userRequest = createrequest.from as ILoadAssetBundleUser;
            if (userRequest != null) {
                userRequest.isCacheLoaded = true;
            } else {
                createrequest.from.OnError(string.Format("don't cast for ILoadAssetBundleUser....\ntype:{0}/ hundle:{1}", createrequest.from.GetType(), userRequest));
            }
        };

        callback = callback ?? new System.Action(() => { });
        callback += finishCallback;
        callback += () => {
            createrequest.isLoaded = true;
        };

        onerror = onerror ?? ((w) => { callback(); });

        // Example: fromtype File with onetime true goes to CreateFromWWW; fromtype NoEncrypt falls
        // to default and goes to CreateFromMemory.
        switch (createrequest.fromtype) {
            default:
            case CreateFrom.Memory:
                CreateFromMemory(createrequest, wwwFactory, callback, onerror);
                break;
            case CreateFrom.File:
                if (wwwFactory.from.assetbundle.onetime) {
                    CreateFromWWW(createrequest, wwwFactory, callback, onerror);
                } else {
                    CreateFromFile(createrequest, wwwFactory, callback, onerror);
                }
                break;
            case CreateFrom.WWW:
                CreateFromWWW(createrequest, wwwFactory, callback, onerror);
                break;
        }

        return createrequest;
    }

    /// <summary>
    /// Loads unencrypted bytes from getPath into memory; when that file is absent the callback runs
    /// at once and no bundle is set.
    /// </summary>
    private static void CreateFromMemory(CreateRequestFromByte createrequest, WWWFactory wwwFactory, System.Action callback = null, System.Action<WWW> onerror = null) {
        Debug.Log("* check CreateFrom.Memory : {0}/ {1}/ {2}", createrequest.isDone, createrequest.order, createrequest.assetBundle);
        System.Action load;

        if (System.IO.File.Exists(AssetBundleCacheIO.getPath(wwwFactory))) {
            Debug.Log("* start at CreateFrom.Memory");

            // Kept as a closure, so the log line after loading reads the file again to report its
            // length.
            System.Func<byte[]> read = () => { return System.IO.File.ReadAllBytes(AssetBundleCacheIO.getPath(wwwFactory)); };

            var tmp = AssetBundle.CreateFromMemory(read());
            if (tmp != null) {
                load = () => {
                    // Set before callback so the chained isLoaded step finds the bundle already
                    // stored.
                    createrequest.assetBundle = tmp.assetBundle;
                    callback();
                    Debug.Log("* loaded at CreateFrom.Memory ...{0}/ {1}/ {2}/ {3}", read().Length, tmp.progress, tmp.isDone, tmp.assetBundle);
                    tmp = null;
                };
                createrequest.from.StartCoroutine(checkReqIsDone(tmp, load));
            }
        } else {
            Debug.Log("* not load createrequest");
            callback();
        }
    }
    /// <summary>
    /// Creates the bundle synchronously from the cache path, then hands callback to a Timer added
    /// to the requester's GameObject rather than calling it directly. The cast throws
    /// InvalidCastException if the requester is not a Component.
    /// </summary>
    private static void CreateFromFile(CreateRequestFromByte createrequest, WWWFactory wwwFactory, System.Action callback = null, System.Action<WWW> onerror = null) {
        createrequest.assetBundle = AssetBundle.CreateFromFile(AssetBundleCacheIO.getPath(wwwFactory));
        ((Component)createrequest.from).gameObject.AddComponent<Timer>().WaitForCallback(0, () => callback());
    }

    private static void CreateFromWWW(CreateRequestFromByte createrequest, WWWFactory wwwFactory, System.Action callback = null, System.Action<WWW> onerror = null) {

        // Overwrites the url on the shared bundle info, so later logs and error messages show this
        // WWW path.
        wwwFactory.from.assetbundle.url = AssetBundleCacheIO.getWWWPath(wwwFactory);

        if (createrequest.order != CreateRequestFromByte.Order.getAssetBundleFromByte) {
            // Example: a onetime bundle needs its local encrypted file and a non-onetime bundle
            // needs its cache; if the one it needs is absent, the load is not started.
            if ((wwwFactory.from.assetbundle.onetime && !AssetBundleCacheIO.localEncExists(wwwFactory.from.assetbundle))
                ||
                (!wwwFactory.from.assetbundle.onetime && !AssetBundleCacheIO.cacheExists(wwwFactory.from.assetbundle))
                ) {

                Debug.Log("cache missing @ {0}", wwwFactory.from.assetbundle.url);
                // The error handler receives null instead of a WWW, and no load starts.
                onerror(null);
                return;
            }
        }



        // Wrapped in a Func so the WWW is built only when invoked. The setting chooses a plain WWW
        // on the url or LoadFromCacheOrDownload with the factory's version and CRC.
        System.Func<WWW> load = () => {
            System.Func<WWW> loadbeh = () => LoaderSetting.instance.USING_ASSETBUNDLE_OPENFROM_WWW ? new WWW(wwwFactory.from.assetbundle.url) : WWW.LoadFromCacheOrDownload(wwwFactory.from.assetbundle.url, wwwFactory.ContainsVersion, wwwFactory.ContainsCRC);
            var res = loadbeh();
            // Applies the local-load priority from LoaderSetting to whichever WWW was built.
            res.threadPriority = LoaderSetting.instance.ASSETBUNDLE_PRIORITY_OF_LOCAL;
            return res;
        };

        Debug.Log("start Load at LoadFromLocalCache: {0} / {1}/ {2}", createrequest.from, ((UnityEngine.Object)createrequest.from).name, createrequest.isDone);

        mGUIMessage += string.Format("     4-2-2-1. LoadFromLocalCache  ...{0}\n", createrequest.fromkey);
        // This coroutine runs on the AssetBundleDLFromXML instance, not on the requester.
        AssetBundleDLFromXML.instance.StartCoroutine(Get(
            load,
            new System.Action<WWW>((w) => {
                mGUIMessage += string.Format("     4-2-2-2. LoadFromLocalCache.isDone  ...{0} | w.assetBundle: {1}\n", createrequest.fromkey, w.assetBundle);
                // Stored before callback so the isLoaded step in the chain follows a set bundle.
                createrequest.assetBundle = w.assetBundle;

                if (develop) { Debug.Log("onLoad at LoadFromLocalCache: {0} / {1}/ {2}", createrequest.from, w.assetBundle, createrequest.assetBundle); }

                if (!LoaderSetting.instance.USING_ASSETBUNDLE_OPENFROM_WWW) {
                    Debug.Log("<color=#7200FF>wwwFactory.Onetime? : {0} ({1})</color>", wwwFactory.Name, wwwFactory.Onetime);
                    Debug.Log("w.url: {0}\nurl : {1}", w.url, wwwFactory.from.assetbundle.url);

                    // Only the cache route with non-onetime bundles refreshes the cache entry's
                    // last-used mark, using the same URL and version it was loaded with.
                    if (!wwwFactory.Onetime) {
                        UnityEngine.Caching.MarkAsUsed(w.url, wwwFactory.ContainsVersion);
                    }
                }

                callback();
            }),
            new System.Action<WWW>((w) => {
                Debug.LogWarning("onError at LoadFromLocalCache: name: {0}, ver.{1} path: {2} \n error: {3}, \n createrequest.order : {4}", createrequest.from.assetbundle.name, createrequest.from.assetbundle.version, createrequest.from.assetbundle.url, w.error, createrequest.order);
                mGUIMessage += string.Format("     4-2-2-3. LoadFromLocalCache.error  ...{0}\n error: {1}\n", createrequest.fromkey, w.error);
                onerror(w);
            })));
    }

    /// <summary>
    /// まとめて実行すると、AssetBundle.mainAsset参照時に E/Mono( 4315): Cannot cast from source to destination type.が発生する:利用側で実行
    /// </summary>
    /// <param name="req"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    private static IEnumerator checkReqIsDone(AssetBundleCreateRequest req, System.Action callback) {
        // Polls once per frame until the creation request reports done, then runs callback and
        // yields once more before ending.
        while (!req.isDone) { yield return true; }
        callback();
        yield return true;
    }

    /// <summary>
    /// Processes a finished download. NoEncrypt bundles go straight to callback. Other bundles are
    /// rebuilt from a copy of their main TextAsset and handed over through
    /// ILoadAssetBundleUser.assetbundle instead, with callback receiving null. A two-pass GC
    /// follows both routes; a null assetBundle skips all of this.
    /// </summary>
    private IEnumerator ExtensionCoroutineAction<T>(WWW www, Action<T> callback) where T : class {


        mGUIMessage += string.Format("     4-2-1. ExtensionCoroutineAction ...{0} \b      error:  {1}\n", www.url, www.error);

        if (www.assetBundle != null) {

            if (develop) {
                Debug.Log("* call assetbundle. ExtensionCoroutineAction *\n  ...{0}, {1}", wwwFactoryCache.streamtype, wwwFactoryCache.filename);
                Debug.Log("* www.assetBundle.mainAsset : {0}", !www.assetBundle.mainAsset ? "empty" : www.assetBundle.mainAsset.name);
            }

            // Passes the bundle through `as T`, so a T other than AssetBundle yields null.
            if (wwwFactoryCache.from.assetbundle.createfrom == CreateFrom.NoEncrypt) {
                callback(www.assetBundle as T);
            } else {

                // The name is read before unloading because the non-onetime path uses it as the
                // decryption key.
                var mainasset_name = www.assetBundle.mainAsset.name;
                // Instantiating copies the TextAsset, so its bytes survive Unload(true), which
                // destroys objects loaded from the bundle.
                var textAsset = UnityEngine.GameObject.Instantiate(www.assetBundle.mainAsset) as TextAsset;

                // Serves the copied bytes; StoreEnc and LoadFromLocalEnc read through this getter.
                wwwFactoryCache.getbyte = () => {
                    return textAsset.bytes;
                };

                www.assetBundle.Unload(true);
                mGUIMessage += string.Format("     4-2-2. www.assetBundle unloading / {0}, status: {1}\n", wwwFactoryCache.from.assetbundle.name, !www.assetBundle);
                while (www.assetBundle) {
                    Debug.Log("     4-2-11. www.assetBundle unloading / {0}, status: {1}\n", mainasset_name, !www.assetBundle);
                    yield return true;
                }
                www.Dispose();
                www = null;

                CreateRequestFromByte request;

                if (wwwFactoryCache.from.assetbundle.onetime) {
                    mGUIMessage += string.Format("     4-2-3. ExtensionCoroutineAction ...is onetime @ {0}\n", wwwFactoryCache.from.assetbundle.name);

                    // Stores the bytes; the path logged while waiting is the encrypted cache path.
                    var fromBytes = AssetBundleCacheIO.StoreEnc(wwwFactoryCache);

                    mGUIMessage += string.Format("     4-2-4. ExtensionCoroutineAction ...is cache store waiting.../ {0}\n         path: {1}\n", wwwFactoryCache.from.assetbundle.name, AssetBundleCacheIO.cacheFilePath(wwwFactoryCache.from.assetbundle, true));

                    while (!fromBytes.isFinish) {
                        Debug.Log("cacheExists... {0}, {1}, {2}, {3}", wwwFactoryCache.from.assetbundle.name, wwwFactoryCache.from.assetbundle.onetime, AssetBundleCacheIO.cacheExists(wwwFactoryCache.from.assetbundle), AssetBundleCacheIO.cacheFilePath(wwwFactoryCache.from.assetbundle, true));
                        yield return true;
                    }

                    mGUIMessage += string.Format("     4-2-5. ExtensionCoroutineAction ...is cache stored / {0}\n", wwwFactoryCache.from.assetbundle.name);

                    // For bundles marked isIfDownloadNotLoad, only the store happens: the request
                    // is marked done and cache-loaded without any bundle being created.
                    if (wwwFactoryCache.from.assetbundle.isIfDownloadNotLoad) {
                        request = new CreateRequestFromByte() {
                            from = info.From
                        };
                        (info.From as ILoadAssetBundleUser).isCacheLoaded = true;
                        request.isDone = true;
                        mGUIMessage += string.Format("     4-2-6. isAllDownload ... {0}\n", request.assetBundle);
                    } else {
                        // Passing getbyte as the reader makes decryption use the in-memory copy
                        // instead of reading the stored file.
                        request = LoadFromLocalEnc(wwwFactoryCache, null, null, wwwFactoryCache.getbyte);
                        mGUIMessage += string.Format("     4-2-7. LoadFromLocalEnc ... {0}\n", request.assetBundle);
                        // Waits until the bundle appears in the shared entity table under this
                        // bundle's key.
                        while (!request.assetBundle) {
                            mGUIMessage += string.Format("     4-2-9. ExtensionCoroutineAction ...result is null / assetBundle: {0} \n", request.assetBundle);
                            yield return true;
                        }
                    }
                } else {
                    (info.From as ILoadAssetBundleUser).isDecryption = true;
                    // Moves the raw bytes and key into the request, then replaces getbyte with a
                    // function that decrypts them on each call.
                    request = new CreateRequestFromByte() {
                        from = info.From,
                        frombyte = wwwFactoryCache.getbyte(),
                        fromkey = mainasset_name,
                        fromtype = wwwFactoryCache.from.assetbundle.createfrom
                    };
                    wwwFactoryCache.getbyte = () => {
                        return ECC_Encryption.Decryption(request.frombyte, request.fromkey, false);
                    };

                    Debug.Log("[AssetBundle] ExtensionCoroutineAction.Decryption key={0}", mainasset_name);

                    // getAssetBundleFromByte is driven inline, one yield per step, so this
                    // coroutine resumes only after that load's wait loop ends.
                    var load = getAssetBundleFromByte(request);
                    while (load.MoveNext()) { yield return true; }
                    request.isDone = true;
                    while (!request.assetBundle) {
                        mGUIMessage += string.Format("     4-2-10. ExtensionCoroutineAction ...result is null / assetBundle: {0} \n", request.assetBundle);
                        yield return true;
                    }
                }
                // Already true on the isIfDownloadNotLoad and non-onetime paths; on the
                // LoadFromLocalEnc path it is set by that request's callback.
                while (!request.isDone) {
                    yield return true;
                }

                // The copy and getbyte are cleared only after loading, because the readers above
                // still use them until then.
                UnityEngine.GameObject.DestroyImmediate(textAsset);
                textAsset = null;
                wwwFactoryCache.getbyte = null;

                mGUIMessage += string.Format("     4-2-12. ExtensionCoroutineAction.finish  ...{0}/ assetBundle: {1} \n", request.isDone, request.assetBundle);

                (info.From as ILoadAssetBundleUser).isDecryptionFinish = true;
                (info.From as ILoadAssetBundleUser).assetbundle.assetbundle = request.assetBundle;

                // The requester now holds the rebuilt bundle, set just above from the request.
                Debug.Log("************** set store caching ************ \npath: {0}\n assetbundle: {1}", info.From.path, info.From.assetbundle.assetbundle);

                // Encrypted paths report through the requester's assetbundle field, so callback
                // receives null here.
                callback(null);

                // Dispose writes null through the assetBundle setter for this bundle's key, after
                // the bundle was copied to the requester.
                request.Dispose();
                request = null;
            }

            // Runs for both routes and is awaited until it reports isFinish.
            AssetBundleDLFromXML.GCCollectResult r = AssetBundleDLFromXML.GCCollect(2);
            while (!r.isFinish) { yield return true; }
        }

        yield break;
    }

    /// <summary>
    /// The string overload has an empty body, so text results produce no callback.
    /// </summary>
    protected override void ExecuteAction<T>(Action<T> callback, string str) { }

    /// <summary>
    /// Reading mainAsset inside try turns an exception into an onerror message; encrypted bundles
    /// also need a non-null bundle and main asset. Only then does the coroutine start, on the
    /// BackGroundFrame instance.
    /// </summary>
    protected override void ExecuteAction<T>(Action<T> callback, Action<string> onerror, WWW www) {
        try {
            var tmpc = www.assetBundle.mainAsset;
        } catch (Exception e) {
            onerror(string.Format("www.assetBundle.mainAsset is error! \n{0}", e.ToString()));
            return;
        }

        if (wwwFactoryCache.from.assetbundle.createfrom != CreateFrom.NoEncrypt) {
            if (www.assetBundle == null || www.assetBundle.mainAsset == null) {
                onerror(string.Format("www.assetBundle.mainAsset is null!"));
                return;
            }

        }

        LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(ExtensionCoroutineAction<T>(www, callback));
    }

    #region AssetBundle : GUI Controller
    /// <summary>
    /// 進行状況Log
    /// </summary>
    private static string mGUIMessage {
        // Without an AssetBundleDLFromXML instance reads give empty text and writes are dropped,
        // so each += is lost.
        get {
            return !AssetBundleDLFromXML.instance ? string.Empty : AssetBundleDLFromXML.instance.mGUIMessage;
        }
        set {
            if (AssetBundleDLFromXML.instance) {
                AssetBundleDLFromXML.instance.mGUIMessage = value;
            }
        }
    }
    #endregion




    /// <summary>
    /// Tracks one rebuild: how to create the bundle, the requester, the raw bytes and key, and the
    /// isLoaded and isDone flags that waiting loops poll.
    /// </summary>
    public class CreateRequestFromByte : IDisposable {
        public enum Order {
            getAssetBundleFromByte,
            LoadFromLocalCache,
            LoadFromLocalEnc,
            usecache
        }
        public Order order;
        public CreateFrom fromtype;
        public ILoadStreamUser from;
        public System.Func<byte[]> getbyte;
        public byte[] frombyte;
        public string fromkey;
        public bool isLoaded;
        public bool isDone;

        /// <summary>
        /// Not backed by a field: get and set use AssetBundleDLFromXML's table under the bundle
        /// name plus ".CreateRequestFromByte". Two requests for the same name therefore share one
        /// entry, and from must be set before use.
        /// </summary>
        public AssetBundle assetBundle {
            get { return AssetBundleDLFromXML.instance.GetAssetBundleEntity(from.assetbundle.name + ".CreateRequestFromByte"); }
            set { AssetBundleDLFromXML.instance.AddAssetBundleEntityOfCache(from.assetbundle.name + ".CreateRequestFromByte", from.assetbundle, value); }
        }

        /// <summary>
        /// The bundle entry is cleared first because the setter needs from, which is cleared next.
        /// </summary>
        public void Dispose() {
            assetBundle = null;
            from = null;
            getbyte = null;
            frombyte = null;
            fromkey = null;
        }
    }
}
