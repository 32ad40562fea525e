/*
 * Shows and hides a loading symbol through one scene-wide instance that Awake registers. View
 * forwards to that instance only while the static isVisible switch is on. _View activates the
 * object for a show and restarts the tween coroutine. The coroutine picks the hide or show
 * setting, starts the tweens, waits the move time and only then applies the final active state.
 */
using System.Collections;
using UnityEngine;

public class LoaderSymbolController : MonoBehaviour {

    public static bool isVisible = true;

	/// <summary>
	/// A fresh two-element array is built on each read: index 0 is the hide setting and index 1 the
	/// show setting, and only the show setting gives tween_alpha a value, 1.0.
	/// </summary>
	private static object[] loading_symbol_setting {
		get{
			return new object[2]{
				new DialogController.DialogSetting() {
					target = LoaderSymbolController.instanse.gameObject,
					alpha_target = LoaderSymbolController.instanse.gameObject,
					tween_movetime = 0.2f,
					tween_scale = Vector3.one,
                    pos = Vector3.zero,
					tween_type = iTween.EaseType.easeInOutQuart,
				},
				new DialogController.DialogSetting() {
					target = LoaderSymbolController.instanse.gameObject,
					alpha_target = LoaderSymbolController.instanse.gameObject,
					tween_movetime = 0.2f,
					tween_scale = Vector3.one,
					tween_alpha = 1.0f,
                    pos = Vector3.zero,
					tween_type = iTween.EaseType.easeInOutQuart,	
				}
			};
		}
	}

    public static void View(bool bl) {
        if(instanse != null && isVisible)
            instanse._View(bl);
    }

    void _View(bool bl) {
        // Only a show activates the object here, so a hide on an already inactive object skips the
        // coroutine below and stays hidden.
        if(bl) gameObject.SetActive(bl);

        // Stopping the earlier coroutine keeps an interrupted hide from deactivating the object
        // after a newer show has started.
        StopAllCoroutines();
        if(gameObject.activeSelf)
            StartCoroutine(play(bl));
    }

    bool IsMoving = false;
    IEnumerator play(bool bl) {
        DialogController.DialogSetting setting = loading_symbol_setting[bl ? 1 : 0] as DialogController.DialogSetting;
        if(bl) {
            // A show fades alpha from 0 up to the setting's alpha before the move tween begins.
            NGUIUtil_TweenController.BeginTween(setting.alpha_target, 0, setting.tween_alpha, UITweener.Method.Linear, null);
        }
        NGUIUtil_TweenController.Begin(DialogController.Get(setting), string.Empty);
        IsMoving = true;
        yield return new WaitForSeconds(setting.tween_movetime);
        // The active state is applied after the 0.2 second move time, so a hiding symbol stays
        // visible while it tweens out.
        gameObject.SetActive(bl);
        IsMoving = false;
        yield break;
    }

    static LoaderSymbolController instanse = null;
    void Awake() {
        // Each Awake overwrites the static instance, so View reaches whichever component awoke
        // last.
        instanse = this;
    }
}
