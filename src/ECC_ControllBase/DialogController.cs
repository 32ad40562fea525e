/*
 * request wraps the texts and buttons in a DialogRequestManager.Request whose coroutine, run,
 * shows the dialog for that request type and waits each frame until the request is selected. A
 * button tap calls Select, which reports the selection and then runs the button's action. The
 * dialogs are built lazily: one static for large messages, one for all other types. In the tween
 * part, GetSetting index 0 describes the shown state and 1 the hidden one. Enable and Disable
 * tween over the set time, Unconcealed and Hidden take zero time, and Play runs either.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ECC_ControllBase
{
	/// <summary>
	/// The message dialog (title, message and one button per selector), shown one request at a time
	/// through DialogRequestManager; also the base of the panels that tween in and out by DialogSetting.
	/// </summary>
	public class DialogController : ECC_Animator_Controll
	{
		/// <summary>
		/// Show names each button object after its key's ToString.
		/// </summary>
		public enum selector
		{
			yes, no, ok, cancel, left, right, center, middle, first, second, third, last, mini, destroy,
			singleYesButton, Positive, Left, Right, Center, Middle, LEFT, RIGHT, FIRST, SECOND, THIRD,
			YES, NO, OK, A, MU, OPTION1, OPTION2, OPTION3, SELECT_LEFT, SELECT_CENTER, SELECT_RIGHT,
		}

		public class Customize
		{
			public string text;
			public Action action;
		}

		[Serializable]
		public class DialogSetting
		{
			public GameObject target;
			public GameObject alpha_target;
			public float tween_movetime;
			public Vector3 tween_scale = Vector3.one;
			public float tween_alpha;
			public Vector3 pos;
			public iTween.EaseType tween_type = iTween.EaseType.linear;
		}

		public static DialogController instance;
		public static bool useEncoding = true;
		/// <summary>
		/// Set true by Show and false by close.
		/// </summary>
		public bool requestFlag;
		public UILabel title;
		public UILabel message;
		/// <summary>
		/// Replaced by the setting passed on each Show.
		/// </summary>
		public Dictionary<selector, Customize> buttons = new Dictionary<selector, Customize>();

		public static DialogController Instance { get { return instance; } }

		public static bool IsActiveMyDialog {
			get { return instance != null && instance.gameObject.activeSelf; }
		}

		/// <summary>
		/// Also true while requests are queued but none is on screen.
		/// </summary>
		public static bool IsActiveDialog {
			get { return IsActiveMyDialog || LargeDialogController.IsActiveMyDialog || DialogRequestManager.Count() > 0; }
		}

		public static void StaticChangeUseEncoding(bool use)
		{
			useEncoding = use;
		}

		#region -message dialog
		/// <summary>
		/// Without a background frame the object stays at the scene root. It is returned inactive,
		/// with isAutoPlay off.
		/// </summary>
		protected static T create<T>(string name) where T : DialogController
		{
			var frame = LocationEntityBase<BackGroundFrame>.getInstance();
			var go = new GameObject(name);
			if (frame != null) {
				UIControllBase.SetParent(go, frame.gameObject);
			}
			var d = go.AddComponent<T>();
			d.isAutoPlay = false;
			d.title = new GameObject("title").AddComponent<UILabel>();
			UIControllBase.SetParent(d.title.gameObject, go);
			d.message = new GameObject("message").AddComponent<UILabel>();
			UIControllBase.SetParent(d.message.gameObject, go);
			go.SetActive(false);
			return d;
		}

		/// <summary>
		/// Large messages use LargeDialogController's own static; every other type shares instance.
		/// </summary>
		static DialogController getDialog(DialogRequestManager.Request.RequestType type)
		{
			if (type == DialogRequestManager.Request.RequestType.largemessage) {
				if (LargeDialogController.instance == null) {
					LargeDialogController.instance = create<LargeDialogController>("LargeDialogController");
				}
				return LargeDialogController.instance;
			}
			if (instance == null) {
				instance = create<DialogController>("DialogController");
			}
			return instance;
		}

		/// <summary>
		/// Shows the texts and one button per entry, named after its selector; a tap runs its action.
		/// </summary>
		public void Show(string[] texts, Dictionary<selector, Customize> setting)
		{
			gameObject.SetActive(true);
			requestFlag = true;
			// texts[0] is the title and texts[1] the message; a missing one shows empty.
			title.text = texts.Length > 0 ? texts[0] : string.Empty;
			message.text = texts.Length > 1 ? texts[1] : string.Empty;
			// Passing true also removes inactive buttons left by the previous Show.
			foreach (var b in GetComponentsInChildren<DialogButton>(true)) {
				Destroy(b.gameObject);
			}
			// A null setting shows no buttons.
			buttons = setting ?? new Dictionary<selector, Customize>();
			foreach (var pair in buttons) {
				var go = new GameObject(pair.Key.ToString());
				UIControllBase.SetParent(go, gameObject);
				go.AddComponent<UILabel>().text = pair.Value.text;
				go.AddComponent<BoxCollider>();
				go.AddComponent<UIButton>();
				var db = go.AddComponent<DialogButton>();
				db.dialog = this;
				db.key = pair.Key;
			}
		}

		public void Select(selector key)
		{
			Customize c;
			// An unknown key is ignored, and the request stays open.
			if (!buttons.TryGetValue(key, out c)) {
				return;
			}
			// The selection is reported before the action runs.
			DialogRequestManager.Selected();
			if (c.action != null) {
				c.action();
			}
		}

		public static void Close(Action callback)
		{
			close(instance, callback);
		}

		/// <summary>
		/// The callback runs even when there is no dialog to hide.
		/// </summary>
		protected static void close(DialogController d, Action callback)
		{
			if (d != null) {
				d.requestFlag = false;
				d.gameObject.SetActive(false);
			}
			if (callback != null) {
				callback();
			}
		}

		static void request(string[] texts, Dictionary<selector, Customize> setting, DialogRequestManager.Request.RequestType type)
		{
			// border is the most message lines a normal dialog takes. Without a setting it is
			// int.MaxValue, so the type never switches. With border 5, a message of 6 lines (5
			// newlines) goes to the large dialog.
			var border = LoaderSetting.instance != null && LoaderSetting.instance.dialogsetting != null ? LoaderSetting.instance.dialogsetting.largemessage_lines : int.MaxValue;
			if (type == DialogRequestManager.Request.RequestType.message && texts.Length > 1 && texts[1] != null && texts[1].Split('\n').Length > border) {
				type = DialogRequestManager.Request.RequestType.largemessage;
			}
			if (DialogRequestManager.getInstance() == null) {
				Debug.LogWarning("DialogController: no frame for the dialog {0}", string.Join(",", texts));
				return;
			}
			DialogRequestManager.Request r = null;
			// r is declared first so the lambda can capture it; the lambda runs later, after the
			// assignment. An array's hash is per instance, so equal texts in separate arrays give
			// different ids.
			r = new DialogRequestManager.Request(texts.GetHashCode(), texts.Length > 0 ? texts[0] : null, () => run(r, texts, setting), type);
			DialogRequestManager.Add(r);
		}

		static IEnumerator run(DialogRequestManager.Request r, string[] texts, Dictionary<selector, Customize> setting)
		{
			getDialog(r.type).Show(texts, setting);
			Debug.Log("Dialog: {0}", string.Join(" / ", texts));
			// Each frame the coroutine checks whether this request has been selected.
			while (!r.selected) {
				yield return null;
			}
		}

		/// <summary>
		/// Showing only reactivates an existing dialog and calls back at once. Hiding closes
		/// directly when nothing is queued. Otherwise it hands the callback to the manager and
		/// reports the current request as selected.
		/// </summary>
		public static void setActive(bool isActive, Action callback = null)
		{
			if (isActive) {
				if (instance != null) {
					instance.gameObject.SetActive(true);
				}
				if (callback != null) {
					callback();
				}
				return;
			}
			if (DialogRequestManager.Count() == 0) {
				Close(callback);
				return;
			}
			DialogRequestManager.SetCallback(callback);
			DialogRequestManager.Selected();
		}

		public static void setActive(string[] texts, Dictionary<selector, Customize> setting, DialogRequestManager.Request.RequestType type = DialogRequestManager.Request.RequestType.message)
		{
			request(texts, setting, type);
		}

		public static void setActive(string[] texts, DialogRequestManager.Request.RequestType type)
		{
			request(texts, new Dictionary<selector, Customize>(), type);
		}

		public static void setActive(string titletext, Dictionary<selector, Customize> setting)
		{
			request(new string[] { titletext }, setting, DialogRequestManager.Request.RequestType.message);
		}

		public static void setActive(string titletext, string messagetext, Dictionary<selector, Customize> setting)
		{
			request(new string[] { titletext, messagetext }, setting, DialogRequestManager.Request.RequestType.message);
		}

		/// <summary>
		/// texts: title, message, yes label[, no label]; the no button is shown only with a no action.
		/// </summary>
		public static void setActive(string[] texts, Action yes, Action no = null)
		{
			var setting = new Dictionary<selector, Customize>();
			// With texts {"T", "M"} and only a yes action, there is a single button labelled "OK".
			setting[selector.yes] = new Customize() { text = texts.Length > 2 ? texts[2] : "OK", action = yes };
			if (no != null) {
				setting[selector.no] = new Customize() { text = texts.Length > 3 ? texts[3] : "Cancel", action = no };
			}
			// Only the title and message go to Show; the labels live in the setting.
			request(texts.Take(2).ToArray(), setting, DialogRequestManager.Request.RequestType.message);
		}
		#endregion

		#region -tween panel
		/// <summary>
		/// Index 0 is full alpha, any other index alpha 0. Subclasses override this to supply their
		/// own targets and motion.
		/// </summary>
		protected virtual DialogSetting GetSetting(int index)
		{
			return new DialogSetting() { target = gameObject, alpha_target = gameObject, tween_alpha = index == 0 ? 1f : 0f };
		}

		public static global::NGUIUtil_TweenController.Setting Get(DialogSetting s)
		{
			return new global::NGUIUtil_TweenController.Setting() {
				target = s.target,
				alpha_target = s.alpha_target,
				time = s.tween_movetime,
				pos = s.pos,
				scale = s.tween_scale,
				alpha = s.tween_alpha,
				easetypes = new iTween.EaseType[] { s.tween_type },
			};
		}

		/// <summary>
		/// Same setting as the timed one, but with zero time, so it applies at once.
		/// </summary>
		global::NGUIUtil_TweenController.Setting instant(int index)
		{
			var s = Get(GetSetting(index));
			s.time = 0f;
			return s;
		}

		public global::NGUIUtil_TweenController.Setting Enable() { return Get(GetSetting(0)); }
		public global::NGUIUtil_TweenController.Setting Disable() { return Get(GetSetting(1)); }
		public global::NGUIUtil_TweenController.Setting Unconcealed() { return instant(0); }
		public global::NGUIUtil_TweenController.Setting Hidden() { return instant(1); }

		/// <summary>
		/// Runs the tween; unless tomasking, the target is hidden when the tween is a hide (alpha 0).
		/// </summary>
		protected virtual IEnumerator Play(global::NGUIUtil_TweenController.Setting setting, bool tomasking = false)
		{
			setting.target.SetActive(true);
			global::NGUIUtil_TweenController.Begin(setting, string.Empty);
			yield return new WaitForSeconds(setting.time);
			// With tomasking, the target stays active after fading out.
			if (!tomasking && setting.alpha <= 0f) {
				setting.target.SetActive(false);
			}
		}
		#endregion
	}

	/// <summary>
	/// A button of the message dialog: its click (NGUI's OnClick message) selects its key.
	/// </summary>
	public class DialogButton : MonoBehaviour
	{
		public DialogController dialog;
		public DialogController.selector key;

		public void OnClick()
		{
			// A button with no dialog does nothing.
			if (dialog != null) {
				dialog.Select(key);
			}
		}
	}
}
