/*
 * Static helpers that build file, bundle and API URLs and normalise server JSON text. They read
 * runtime flags from OnBoot.instance.urltarget, mainly isAssetBundleFromServer through
 * IS_RELEASE_BUNDLE. getApiPath picks a base URL and a format string from LoaderSetting tables
 * keyed by pathType, gathers the arguments for that type and fills them in with string.Format.
 * GetWWWText trims the text, rejects anything that is not JSON, rewrites nulls and always hands
 * back an array. The download checks combine the release flag, the tutorial builtin flag and
 * LoaderSetting.loadfromlocal_bundlename.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LoaderSetting_Method : MonoBehaviour
{

    /* ビルドターゲットとプラットフォーム */
    public Platforms current_platform;

    public bool USE_DEBUG_AT_SELECT_PLATFORM;

    public enum Platforms
    {
        WebPlayer,
        Android,
        iPhone,
    };


    /// <summary>
    /// Text put in place of JSON null by GetWWWText, so parsers see a string instead of null.
    /// </summary>
    public static readonly string JSON_NULL_PARAM = ":Missing";

    public static UrlTarget urltarget_instance
    {
        get
        {
            return OnBoot.instance.urltarget;
        }
    }
    public static bool IS_RELEASE_BUNDLE
    {
        // シリーズ用は動的に設定を変えるためこのフラグが必要
        get
        {
            return urltarget_instance.isAssetBundleFromServer;
        }
    }
    public static bool IS_DOWNLOADURL_SIGNED
    {
        get
        {
            return urltarget_instance.isAssetBundleURLOfSigned;
        }
    }

    public void InitPlatform()
    {

        // Unless the debug flag is set, the inspector value is overwritten with Android.
        if (!USE_DEBUG_AT_SELECT_PLATFORM)
            current_platform = Platforms.Android;

        Debug.Log("set platform : {0}", current_platform.ToString());
    }
    public static string getPlatformName()
    {
        // Reads LoaderSetting.instance, not the object InitPlatform was called on, so the forced
        // Android value shows here only when that instance ran InitPlatform.
        return LoaderSetting.instance.current_platform.ToString();
    }
    public static string getKpiPlatform()
    {
        return "android";
    }

    public static void addTimestamp(ref string filePath)
    {

        if (IS_RELEASE_BUNDLE)
        {
            // Ticks plus a random number make each call produce a new query, such as
            // list.json?uniq=6380000000.123456, so no cached response is reused.
            filePath += "?uniq=" + System.DateTime.Now.Ticks.ToString() + "." + Random.Range(0, 999999999);
        }
    }
    public static void addAssetstamp(ref string filePath)
    {

        if (IS_RELEASE_BUNDLE)
        {
            // Unlike addTimestamp, the key stays the same, so the URL repeats and cached bundles
            // stay valid until BUNDLE_CACHE_KEY changes.
            filePath += "?uniq=" + urltarget_instance.BUNDLE_CACHE_KEY;
        }
    }

    //アセットファイル用
    #region AssetBundle
    public static string getUrl_OfBundleList(string filename)
    {
        string a = urltarget_instance.AssetBudle + "/" + filename;
        // isAssetBundleFromServer is the value IS_RELEASE_BUNDLE returns, so this matches the
        // check inside addTimestamp.
        if (urltarget_instance.isAssetBundleFromServer)
        {
            addTimestamp(ref a);
        }
        return a;
    }

    public static string getUrl_OfBundleList_OfLocal(string filename)
    {
        string a = getUrl_OfFile(filename);
        return a;
    }
    public static string getUrl_OfWWWAndSignedBaseUrl(string filename)
    {
        string a = filename;
        return a;
    }
    public static string getUrl_OfAssetBundleFromWWW(string filename)
    {

        string a = urltarget_instance.AssetBudle + "/" + filename;
        addAssetstamp(ref a);
        return a;
    }


    public static string getUrl_OfAssetBundle(string filename)
    {
        return getUrl_OfFile(filename);
    }
    #endregion

    public static string getUrl_OfFile(string path)
    {

        string a = string.Empty;
        {
            // Paths are always rooted at Application.streamingAssetsPath and joined with "/".
            a = Application.streamingAssetsPath + "/" + path;
        }
        return a;
    }


    public static string getUrl_OfApi(string path)
    {
        string a = urltarget_instance.Api + "/" + path;

        return a;
    }

    public static string getApiPath(LoaderSetting.pathType type)
    {
        // With a null name and no parameters, only format slot {0} and, for www, an empty {1} get
        // a value.
        return getApiPath(null, type, null);
    }


    /// <summary>
    /// APIの指定
    /// </summary>
    /// <param name="name">パスを取得したいアセットバンドル等のファイル名</param>
    /// <param name="type">取得したいファイルの種類</param>
    /// <param name="getparams">WWWの時だけ動作するGeParamの指定</param>
    /// <returns>アクセス用URL</returns>
    public static string getApiPath(string name, LoaderSetting.pathType type, Dictionary<string, object> getparams = null)
    {

        // Item 0 is the base URL and fills {0}, and later items fill {1}, {2} and so on of the
        // chosen format.
        List<object> pathparamslist = new List<object>();

        // 各入力パスの判別
        string url = isLocalAccessContents(type, name) ? LoaderSetting.filepath_local[type] : LoaderSetting.filepath[type];


        pathparamslist.Add(url);

        // wwwの場合はURLにパラメータをぶち込めるため、条件に合わせて取得する
        if (type == LoaderSetting.pathType.www)
        {
            if (getparams != null && getparams.Count > 0)
            {

                string getstr = string.Empty;

                foreach (KeyValuePair<string, object> i in getparams)
                {
                    if (getstr == string.Empty)
                    {
                        // Keys and values are joined as they are, with no escaping, so {a:1, b:x}
                        // becomes "?a=1&b=x".
                        getstr = "?" + i.Key + "=" + i.Value;
                    }
                    else
                    {
                        getstr = getstr + "&" + i.Key + "=" + i.Value;
                    }
                }

                pathparamslist.Add(getstr);
            }
            else
            {
                // An empty string keeps slot {1} filled, so a www format that uses {1} still
                // formats.
                pathparamslist.Add(string.Empty);
            }
        }
        else if (type == LoaderSetting.pathType.AssetBundleFromWWW)
        {
            // For bundles from WWW, {1} is the bundle name, {2} the major version and {3} the
            // platform name.
            pathparamslist.Add(name);
            pathparamslist.Add(urltarget_instance.BUNDLE_MAJOR_VERSION);
            pathparamslist.Add(LoaderSetting_Method.getPlatformName());
        }
        else
        {
            pathparamslist.Add(name);
        }

        // The release and download flags choose between the server and local format tables.
        string apipath_format = isAccessToApiAndBundleTextAssetOrLocalfile(type, name) ? LoaderSetting.apiname[type] : LoaderSetting.apiname_local[type];

        
        // string.Format throws FormatException if the format uses an index higher than the count
        // of collected arguments.
        return string.Format(apipath_format, pathparamslist.ToArray());
    }


    #region WWW

    public static string GetWWWText(WWW www)
    {
        return GetWWWText(www.text);
    }

    /// <summary>
    /// フォーマットの整形
    /// Jsonの最低1セット保証
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public static string GetWWWText(string r)
    {

        if (r == null)
        {
            return null;
        }
        r = r.Trim();

        // 何もなし
        if (string.IsNullOrEmpty(r))
        {
            // Blank or whitespace-only text returns null, the same as null input.
            return null;
        }

        // 解析不能相
        //  [] jsonArray
        // {} jsonObject
        if (!r.StartsWith("[") && !r.StartsWith("{"))
        {
            // Only text that starts like a JSON array or object gets through; anything else, such
            // as an HTML error page, returns null.
            return null;
        }
        // Replaces :null with a quoted string literal of the marker; this is a plain text
        // replace and also hits ":null" inside string values.
        r = r.Replace(":null", ":\"" + JSON_NULL_PARAM + "\"");
        r = r.Replace("{\"1\":\"1\"}", "\"1,1\""); // 1,1を1ヶ所使っていて、全体の把握が難しいのでとりあえず直書き

        // jsonObjectをArray化
        if (!r.StartsWith("["))
        {
            // A single object is wrapped, so {"a":1} becomes [{"a":1}] and callers can always read
            // an array.
            r = JsonNest(r);
        }

        return r;
    }

    public static string JsonToCheckAndNest(string str)
    {
        // Does no trimming and no null check, unlike GetWWWText, so leading spaces before "[" lead
        // to a second wrap.
        return str.StartsWith("[") ? str : JsonNest(str);
    }

    /// <summary>
    /// jsonの形式にネストさせる
    /// </summary>
    /// <returns>The nest.</returns>
    /// <param name="str">String.</param>
    public static string JsonNest(string str)
    {
        return string.Format("[{0}]", str);
    }
    #endregion


    #region Download URL
    public static bool isUseBuiltinAssets()
    {
        // True only while the account is in the tutorial and TUTORIAL_ISNOT_DL_FLAG is set.
        return LoaderSetting.instance.setting_AssetBundleLoad.TUTORIAL_ISNOT_DL_FLAG == true && Account.IsTutorial == true;
    }

    public static bool isUseBuiltinAssets(string name)
    {
        // Names listed in loadfromlocal_bundlename are excluded from builtin use even during the
        // tutorial.
        return isUseBuiltinAssets() && !LoaderSetting.loadfromlocal_bundlename.Contains(name);
    }

    public static bool isDLFromServer(bool fromServer = true, string name = null)
    {
        // Download needs all three: fromServer true, builtins not in use, and the name not in the
        // local-load list.
        return fromServer && !isUseBuiltinAssets() && !LoaderSetting.loadfromlocal_bundlename.Contains(name);
    }

    public static bool isDLFromServerAssetBundle(ABundleHundler bundle)
    {
        // The release flag stands in for fromServer, and a bundle that the builtin data already
        // contains is never downloaded.
        return isDLFromServer(IS_RELEASE_BUNDLE, bundle.name) && !bundle.isBuiltinContains();
    }

    public static bool isAccessToApiAndBundleTextAssetOrLocalfile(LoaderSetting.pathType type, string name)
    {

        switch (type)
        {
            // リクエストできるなら何でもアクセスできる　ファイルのリストはここから取る 一括でダウンロードするなら通信ランダムアクセスになる。
            case LoaderSetting.pathType.AssetBundleFromLocal:
            case LoaderSetting.pathType.AssetBundleFromWWW:
            case LoaderSetting.pathType.AssetBundleList_Of_WWW:
            case LoaderSetting.pathType.AssetBundleList_Of_Local:
                // The four bundle types follow the per-name download rule, and every other type
                // follows the release flag alone.
                return isDLFromServer(IS_RELEASE_BUNDLE, name);
        }
        return IS_RELEASE_BUNDLE;
    }
    public static bool isLocalAccessContents(LoaderSetting.pathType type, string name)
    {
        // Trace: not release gives b = false and returns true (local); release with the type in
        // local_pathtype also returns true; only release with the type not listed returns false.
        bool b = IS_RELEASE_BUNDLE ? LoaderSetting.local_pathtype.Contains(type) == false : false;
        return b == false;
    }

    public static bool isWwwAccessContents(LoaderSetting.pathType type, string name)
    {
        return LoaderSetting.www_pathtype.Contains(type);
    }



    public static string getHash(string i)
    {
        if (LoaderSetting.instance.USE_HASH_OF_FILEPATH)
        {
            // string.GetHashCode changes with every run on .NET; a saved file's name must not.
            return i.Aggregate(17, (h, c) => unchecked(h * 31 + c)).ToString();
        }
        return i;
    }

    public static string getBuiltinHash(string i)
    {
        if (LoaderSetting.instance.USE_HASH_OF_FILEPATH)
        {
            // The "__" prefix sets builtin names apart, and the result differs from getHash for
            // the same input.
            return "__" + i.GetHashCode().ToString();
        }
        return i;
    }

    public static bool isLoadStreamingDebugType(WWWFactory wwwfactory)
    {
        // FilterFile is true only for the bundle and www types, and FilterServer is false only for
        // those types; any other filter value returns true.
        switch (LoaderSetting.instance.Debug_LoadStreaming_Filter)
        {
            case LoaderSetting.LoadStreaming_Exclusion_Type.FilterFile:
                {
                    switch (wwwfactory.streamtype)
                    {
                        case LoaderSetting.pathType.AssetBundleFromLocal:
                        case LoaderSetting.pathType.AssetBundleFromWWW:
                        case LoaderSetting.pathType.www:
                            return true;
                        case LoaderSetting.pathType.AssetBundleList_Of_WWW:
                        case LoaderSetting.pathType.Json:
                        default:
                            return false;
                    }
                }
            case LoaderSetting.LoadStreaming_Exclusion_Type.FilterServer:
                {
                    switch (wwwfactory.streamtype)
                    {
                        case LoaderSetting.pathType.AssetBundleFromLocal:
                        case LoaderSetting.pathType.AssetBundleFromWWW:
                        case LoaderSetting.pathType.www:
                            return false;
                    }
                }
                // FilterServer types not listed above land here and end up returning true.
                break;
        }
        return true;
    }

    #endregion
}
