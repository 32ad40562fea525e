/*
 * Starts SmartBeat in Awake with the app key and the flag returned by enabled(), then forwards
 * each application pause and resume to SmartBeat.onPause.
 */
using UnityEngine;
using SmartBeat;

/// <summary>
/// SmartbeatのBehaviour
/// </summary>
namespace SmartBeat {
    public class SmartBeatBehaviour : MonoBehaviour {
		// 【重要】本番リリースでは自動計測対象外を明示する必要があります。
		private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";

		void Awake() {
				SmartBeat.init(APP_KEY, enabled());
				init();
		}

		void init() {
		}

    // 計測状態の取得
    // Development状態としてアプリを公開したい場合は、ここで true／false の設定を行ってください。
    bool enabled() {
			// As written, measurement is always on.
			bool isEnabled = true;
			return isEnabled;
		}
		
		
		// OnApplicationPause ハンドラ
		void OnApplicationPause(bool pauseStatus) {
			SmartBeat.onPause(pauseStatus);
		}
	}
}
