using UnityEngine;

/// <summary>
/// カメラごとの設定パラメータを保有するコンポーネント
/// 
/// csv側に設定項目を用意することで外部から
/// 設定可能となる仕組みを用意しており、
/// 使用する際はcsv側を設定すること
/// </summary>

[System.Serializable]
public class ParameterCameraSetting : MonoBehaviour
{
    /// <summary>
    /// VALVORIASendMessageTelegramデータ
    /// </summary>
    public VALVORIASendMessageTelegram telegram;

    /// <summary>
    /// クラス初期化メソッド
    /// LPDにて、CameraEntity_BattleAppear.csに渡されてくる
    /// </summary>
    /// <param name="args">VALVORIASendMessageTelegram</param>
    public void Attach(VALVORIASendMessageTelegram args)
    {
        telegram = args;

        Camera camera = gameObject.GetComponent<Camera>();

        // With no parameter, the camera keeps its current size.
        if (args.Parameter != null)
        {
            // The parameter must be a float string, or float.Parse throws. Parsing follows the
            // current culture's decimal separator.
            camera.orthographicSize = float.Parse(args.Parameter);
        }
    }
}
