using System;

[Serializable]
public class UriElementBase : IUriElement
{
    #region ロード終了時に呼び出す
    /// <summary>
    /// ロード終了後すぐに次の状態をコールする
    /// </summary>
    public string next_state { get; set; }

    /// <summary>
    /// ロード終了後別系統の状態をコールする
    /// next_stateとつなげて使用する
    /// </summary>
    public string additive_state { get; set; }

    /// <summary>
    /// ロード終了後に演出カテゴリの状態をコールする
    /// </summary>
    public string additive_sequence { get; set; }

    /// <summary>
    /// ロード終了後にコールバックメソッドをコールする
    /// </summary>
    public string decorat { get; set; }
    #endregion

    /// <summary>
    /// Mdebug時のみ使用局所設定
    /// </summary>
    public int Debug { get; set; }

    /// <summary>
    /// ロード終了後、指定したUIDrawCallを行いカラーを設定します。※単品設定です。
    /// </summary>
    public string UISprite_Color { get; set; }

    /// <summary>
    /// ロード終了後、指定したUIDrawCallが参照するテクスチャを設定し再描画します。※単品設定です。
    /// </summary>
    public string UISprite_Name { get; set; }

    public string UIWidget_Alpha { get; set; }

    public string UIWidget_Depth { get; set; }

    /// <summary>
    /// ロード終了後、指定したUIWidgetクラスのメンバPivotを変更
    /// </summary>
    public string UIWidget_Pivot { get; set; }

    /// <summary>
    /// ロード終了後、指定したUIWidgetクラスのメンバDimensionsを変更
    /// </summary>
    public string UIWidget_Dimentions { get; set; }

    /// <summary>
    /// ロード終了後、指定したUILabelクラスのメンバtextを変更
    /// </summary>
    public string UILabel { get; set; }

    /// <summary>
    /// ロード終了後、指定したUILabelクラスのメンバFontSizeを変更
    /// </summary>
    public string UILabel_fontSize { get; set; }

    /// <summary>
    /// ロード終了後、指定したUIAnchorクラスのメンバ
    /// 読み込み中断してUIAnchorを処理します。
    /// LoadPrefabs class内からコールします。
    /// </summary>
    public string UIAnchor { get; set; }

    /// <summary>
    /// UIAnchorのカメラ制御
    /// </summary>
    public string UIAnchor_uiCamera { get; set; }

    /// <summary>
    /// ロード中に発生する処理全体に紐付る
    /// </summary>
    public string APEvent { get; set; }

    /// <summary>
    /// ロード終了後、指定したUIButtonクラスのメンバChangeToを変更
    /// </summary>
    public string UIButton_ToggleChange { get; set; }

    /// <summary>
    /// 指定したUIButtonクラスのメンバOnClickメソッドにDelegateでコールバック処理を書き加える
    /// </summary>
    public string UIButtonMessage { get; set; }

    /// <summary>
    /// 指定したUIButtonクラスのメンバOnClickメソッドにDelegateでコールイベント信号を発行する
    /// </summary>
    public string UIButtonMessage_Trigger { get; set; }

    /// <summary>
    /// 指定したUIButtonクラスのメンバOnClickメソッドにDelegateでココ
    /// </summary>
    public string UIButtonMessage_OpenURL { get; set; }

    /// <summary>
    /// 指定したUIInputクラスのメンバOnSubmitに渡すメソッド名
    /// 送信先はUIInputクラスがアタッチされているゲームオブジェクトになる。
    /// </summary>
    public string UIInput_methodName { get; set; }

    /// <summary>
    /// 指定したUIInputクラスのメンバOnChangeに渡すメソッド名
    /// 送信先はUIInputクラスがアタッチされているゲームオブジェクトになる。
    /// </summary>
    public string UIPopupList_methodName { get; set; }

    public string UIAnchor_PanelContainer { get; set; }
    /// <summary>
    /// 指定したUIAnchorクラスのメンバrelativeOffsetを変更
    /// </summary>
    public UnityEngine.Vector3 UIAnchor_relativeOffset { get; set; }

    /// <summary>
    /// 指定したUIAnchorクラスのメンバrelativeOffetに加算する
    /// </summary>
    public UnityEngine.Vector3 UIAnchorOffset { get; set; }

    /// <summary>
    /// Updateでの読み直し動作指定
    /// </summary>
    public string UIAnchor_RunOnlyOnce { get; set; }

    /// <summary>
    /// 指定したUIImageButtonで、ゲームオブジェクト内に設置されているUIButtonを無効化するメソッド。isEnabled = value
    /// </summary>
    public string UIImageButton_isEnabled { get; set; }

    /// <summary>
    /// 指定したUIButtonを無効化するメソッド。isEnabled = value
    /// </summary>
    public string UIButton_isEnabled { get; set; }

    /// <summary>
    /// トグルのグループ（同じグループのトグルは一つだけオン）
    /// </summary>
    public string UIToggle_group { get; set; }

    /// <summary>
    /// 縦方向横方向の変更
    /// </summary>
    public string UIGrid_Arrangement { get; set; }

    /// <summary>
    /// センタリングの設定
    /// </summary>
    public string UIGrid_Cell { get; set; }

    public string UIBoxCollider { get; set; }

    public string UILocalize { get; set; }

    /// <summary>
    /// UIPanelクラスのメンバwidgetsAreStaticの設定
    /// </summary>
    public string UIPanel_widgetsAreStatic { get; set; }

    /// <summary>
    /// UIPanelを親に持つUIWidgetクラスのFade処理を適用する
    /// 処理が加わったWidgetは、UIPanel_fadetimerプロパティのタイマーに基づいて時間をかけて透過処理します。
    /// UIPanel_FadeTimeとセットで設定して下さい。
    /// </summary>
    public string UIPanel_Fadetype { get; set; }
    float _UIPanel_FadeTime;
    bool _UIPanel_FadeTime_Setd = false;
    /// <summary>
    /// UIPanelを親に持つUIWidgetクラスのFade処理を適用する場合に使用します
    /// フェード時間を上書きする場合に使用します
    /// </summary>
    public float UIPanel_FadeTime
    {
        get
        {
            // Uses the loader's default fade time until a value is set, and the set value after
            // that.
            return _UIPanel_FadeTime_Setd ? _UIPanel_FadeTime : _UIPanel_Fadetime_Const;
        }
        set
        {
            _UIPanel_FadeTime = value;
            _UIPanel_FadeTime_Setd = true;
        }
    }

    float _UIPanel_Fadetime_Const
    {
        get { return LoaderSetting.instance.Ngui_UIPanel_FadeTime; }
    }

    /// <summary>
    /// UIPanelを親に持つUIWidgetクラスのFade処理を強制的に中断し設定された透明度に切り替える
    /// </summary>
    public bool UIPanel_FadeStop { get; set; }

    /// <summary>
    /// UIAudioManagerのサポート処理メソッドを叩きます。AssetBundleのパスを渡す
    /// アセットバンドルパスは他スクリプトからも流用されます
    /// </summary>
    public string UIPlaySound { get; set; }

    /// <summary>
    /// AssetBundleのロードです。指定のメソッドに渡しています。
    /// UIPlaySoundとセットで対処してください
    /// </summary>
    public string UIPlaySound_assetbundle { get; set; }

    /// <summary>
    /// Logo or MovieScene発進時に使用します
    /// 本ファイルディレクトリに依存しています（時間指定があいまいなので）
    /// </summary>
    public string VALVORIAStopNowLoadingKey { get; set; }

    #region AudioManager.requestBGMを叩きます。
    public string ReqBGM { get; set; }

    /// <summary>
    /// BGM loops unless the XML turns it off.
    /// </summary>
    public bool ReqBGM_isLoop = true;

    /// <summary>
    /// 局所BGM事前リクエスト
    /// </summary>
    public string ReqSE { get; set; }

    /// <summary>
    /// 局所BGMループ再生
    /// </summary>
    public string ReqSELoop { get; set; }

    public string ReqVoice { get; set; }

    /// <summary>
    /// BGM の再生について、局所的に指定可能です。
    /// リストから名前を引いて、プロハンドラから実行することは出来ません。 
    /// </summary>
    public string ReqBGM_Intro { get; set; }

    public string StopAudio { get; set; }
    #endregion

    /// <summary>
    /// Clone掃除
    /// </summary>
    /// <returns></returns>
    public UriElement Clone()
    {
        // Shallow copy: childcontent and other reference members are shared with the source.
        return (UriElement)this.MemberwiseClone();
    }

}
