/*
 * Holds the settings of one placed element, mostly as strings, and resolves include placeholders
 * when they are read. The assetbundle, resource and SendMessage_Parameter getters pass their
 * stored text through getIncludeParameter. A value of the form "#include_parameter#N" becomes
 * entry N of the '#'-separated include_parameter string. The include value packs a file name and a
 * content id around an '@', which include_source_name and include_content_id split apart.
 * Resolution happens at read time, so include_parameter must be set before those properties are
 * read.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// UriElementHolder持つクラスのメンバデータ初期化用クラス
/// </summary>
[Serializable]
public class IUriElement
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public IUriElement()
    {
        // Without these, an element whose data gives no scale or alpha would keep the type
        // defaults of zero scale and zero alpha.
        scale = Vector3.one;
        alpha = 1;
    }

    /// <summary>
    /// Raw stored value; the property resolves include placeholders each time it is read.
    /// </summary>
    string _assetbundle;
    /// <summary>
    /// アセットバンドル内のアセット名
    /// </summary>
    public string assetbundle { 
        get { return getIncludeParameter(_assetbundle); }
        set { _assetbundle = value; }
    }

    /// <summary>
    /// 設置対象のコンポーネント名
    /// 一つのオブジェクトに二つ以上のコンポーネントを加える場合、xml内のitemノードを複数にしてください。
    /// </summary>
    public string Component { get; set; }

    /// <summary>
    /// ゲームオブジェクト名
    /// </summary>
    public string name { get; set; }

    string _resource;
    /// <summary>
    /// リソース取得パス
    /// </summary>
    public string resource
    {
        get { return getIncludeParameter(_resource); }
        set { _resource = value; }
    }

    /// <summary>
    /// リソースロード処理の種別 trueでResources.Load falseでアセットバンドルから
    /// </summary>
    public bool isResources { get; set; }

    public string OnLoad { get; set; }

    public string instantiate { get; set; }

    /// <summary>
    /// legacy：使用しない予定
    /// コンポーネントを再び獲得しようとし、リーダブルパスを再格納し、アセットバンドルに格納されたgameObjectを展開する
    /// </summary>
    public string find { get; set; }

    /// <summary>
    /// include対象ファイル名
    /// </summary>
    public string include { get; set; }

    /// <summary>
    /// includeファイルの内容を取得
    /// </summary>
    public string include_source_name
    {
        get {
            if (LoaderSetting_Method.IS_RELEASE_BUNDLE)
            {
                // In release-bundle mode only the last '/' segment of the part before '@' is kept,
                // so "ui/menu/top@main" gives "top". An include starting with '@' leaves an empty
                // part and so returns null.
                var split1 = string.IsNullOrEmpty(include)? null : include.Split(new char[] { '@' })[0];
                return string.IsNullOrEmpty(split1)? null : split1.Split(new char[] { '/' }).Reverse().ToArray()[0];
            }
            else {
                // Outside release-bundle mode the whole path before '@' is returned, so
                // "ui/menu/top@main" gives "ui/menu/top".
                return string.IsNullOrEmpty(include)? null : include.Split(new char[] { '@' })[0];
            }
        }
    }
    /// <summary>
    /// includeファイルの内容を取得
    /// </summary>
    public string include_content_id
    {
        // Text after the first '@', such as "main" for "ui/menu/top@main".
        get { return string.IsNullOrEmpty(include) ? null : include.Split(new char[] { '@' })[1]; }
    }
    /// <summary>
    /// includeファイルに渡すparameter
    /// </summary>
    public string include_parameter { get; set; }

    /// <summary>
    /// #区切りparameter集合
    /// </summary>
    public string[] include_parameters {
        get{
            // No parameters gives an empty array rather than null. Entries keep their surrounding
            // spaces, so "a # b" gives "a " and " b".
            return string.IsNullOrEmpty(include_parameter)? new string[]{} : include_parameter.Split(new char[]{'#'});
        }
    }

    /// <summary>
    /// マテリアル取得パス
    /// </summary>
    public string material { get; set; }

    public string color { get; set; }

    public float Depth { get; set; }

    public float CameraSize { get; set; }

    /// <summary>
    /// ゲームオブジェクトに付与するタグ
    /// </summary>
    public string Tag { get; set; }

    /// <summary>
    /// ゲームオブジェクトのアクティブ化を指定
    /// </summary>
    public string SetActive { get; set; }

    /// <summary>
    /// レイヤをゲームオブジェクトにセットする
    /// </summary>
    public string Layer { get; set; }

    /// <summary>
    /// アニメーションをゲームオブジェクトに設置
    /// </summary>
    public string Animation { get; set; }

    /// <summary>
    /// アニメーターをゲームオブジェクトに設置
    /// </summary>
    public string Animator { get; set; }

    #region コンポーネントを追加
    public Vector3 position { get; set; }
    public Vector3 scale { get; set; }
    public Vector3 rotation { get; set; }
    public float alpha { get; set; }
    #endregion

    #region Unity AudioSource

    /// <summary>
    /// ゲームオブジェクトにAudioSource追加
    /// </summary>
    public string AudioSource { get; set; }

    /// <summary>
    /// ゲームオブジェクトにAudioSourceを追加してループを設定
    /// </summary>
    public string AudioSource_loop { get; set; }

    /// <summary>
    /// ゲームオブジェクトにAudioSourceを追加してチャンネルを設定
    /// </summary>
    public string AudioSource_channel { get; set; }

    #endregion

    #region Unity SendMessage

    /// <summary>
    /// コンポーネントのパブリック関数を呼び出す。パラメータ必要
    /// </summary>
    public string SendMessage { get; set; }

    /// <summary>
    /// SendgetBroadcastでのエラー記録の有効性を変更できる
    /// </summary>
    public string SendMessageUpwards { get; set; }

    /// <summary>
    /// SendMessageと同じ
    /// </summary>
    public string BroadcastMessage { get; set; }

    string _SendMessage_Parameter;
    public string SendMessage_Parameter
    {
        get { return getIncludeParameter(_SendMessage_Parameter); }
        set { _SendMessage_Parameter = value; }
    }

    public string SendMessage_Options { get; set; }
    public string SendMessage_Target { get; set; }
    public int SendMessage_Target_Parent { get; set; }
    #endregion

    public bool Destroy { get; set; }

    /// <summary>
    /// 漠然とした意味
    /// </summary>
    public Vector3 interval { get; set; }

    /// <summary>
    /// 内部保持用のノードオブジェクト
    /// </summary>
    [ToolDataAttribute(false,false,"")]
    public System.Xml.XmlElement childcontent { get; set; }

    /// <summary>
    /// 設置済みに設定してロードをなかったことにします
    /// </summary>
    public bool SetElement { get; set; }

    /// <summary>
    /// VALVORIAAssetBundleFactoryでProgressAssetBundleControllerをインスタンスしないようにします
    /// </summary>
    public bool HiddenAssetBundleProgress { get; set; }

    /// <summary>
    /// VALVORIAFactoryAssetFromAssetBundle専用設定
    /// その他classは無効。
    /// ロードしたアセットをアセットバンドルからロードする。
    /// 本来ならResourceFolder内においておけるアセットです。
    /// </summary>
    public bool isVALVORIAFactoryAssetFromAssetBundle { get; set; }

    /// <summary>
    /// Returns the input unchanged unless it begins with the marker. In that case the rest is
    /// trimmed and parsed as an index into include_parameters. For example, with include_parameter
    /// "a # b", the value "#include_parameter# 1" parses to 1 and yields "b" after trimming.
    /// </summary>
    protected string getIncludeParameter(string invalue)
    {
        var mark = "#include_parameter#";
        if (!string.IsNullOrEmpty(invalue) && invalue.StartsWith(mark))
        {
            int num;
            // A number that fails to parse leaves num at 0, so the first parameter is used.
            int.TryParse(invalue.Replace(mark, string.Empty).Trim(), out num);

            // An index at or beyond the parameter count gives null in place of the placeholder
            // text.
            return (include_parameters == null || include_parameters.Length <= num) ? null : include_parameters[num].Trim();
        }
        return invalue;
    }
}
