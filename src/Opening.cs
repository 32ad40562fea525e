/*
 * Runs the opening location: it waits out an intro movie and plays a prologue of typed text pages.
 * Attach_Prologue stores the prologue object and builds the timing settings from a comma-separated
 * parameter. Attach_Prologue_Label then fills in the messages and label and starts textpages.
 * Attach_Prologue must come first, because it replaces the whole prologueSetting. textpages types
 * each message with textslowwriter and fades it out. After the last page it fades the parent panel
 * and schedules prologueEnd. prologueSkip completes the current page through OnSkipPrologue.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;


#region textdata
	/// <summary>
	/// textwrite is the frame delay per character and pagewait the seconds a typed page is held.
	/// fadetime is the fade-out length and pagetime the seconds before the next page. closetime is
	/// both the panel fade and the delay before prologueEnd.
	/// </summary>
	[Serializable]
	public class PrologueSetting
	{
		public string[] messages;
		public UILabel label;
		public int textwrite = 10;
		public float pagewait = 1.5f;
		public float fadetime = 2.0f;
		public float pagetime = 2.0f;
		public float closetime = 2.0f;
	}

#endregion

#region LocationSystem
public class Opening : LocationDefault<Opening>
{
	[Serializable]
	public class PlayMovieData
	{
		/// <summary>
		/// The default actions record the movie start and end tutorial steps; the end action also
		/// hides the skip button and turns the audio listener on.
		/// </summary>
		public System.Action preAction =
			() => {
				Account.AddTutorialStep(Account.tutorialstep.MoviePlay);
			}
			;
		public System.Action callback = 
			() => {
				SkipButtonController.SetActive(false);
				AudioManager2.SetAudioListener(true);
				Account.AddTutorialStep(Account.tutorialstep.MovieEnd);
			}
			;
		public VALVORIASendMessageTelegram args;
	}

	public bool isPrologueEnd;
	public GameObject prologue;
	public IEnumerator checkAction;
	[SerializeField]
	public PlayMovieData playMovieData;

	// 現在のTweenAlpha
	[SerializeField]
	TweenAlpha currenttween;

	[SerializeField]
	Coroutine prologue_coroutine;

	[SerializeField]
	PrologueSetting prologueSetting;

	/// <summary>
	/// Starts as a no-op; prologueSkip runs it at most once and then clears it until textslowwriter
	/// sets a new one for the next page.
	/// </summary>
	System.Action OnSkipPrologue = () => {};
	
	#region MessageTable
	public override void setMessageTable()
	{}
	#endregion

	public override void AutoComponentPreAction()
	{
		LoaderSymbolController.View(true);
		base.AutoComponentPreAction();
	}

	public IEnumerator checkEndMovie()
	{
		SkipButtonController.SetActive(true, () => {
			LocationEntityBase<BackGroundFrame>.getInstance().state.OnBackButton();
		});
		LoaderSymbolController.View(false);

		playMovieData.preAction();
		// Polls once per frame until the animation on args' object stops playing, then runs
		// callback.
		while(playMovieData.args.gameObject.animation.isPlaying)
		{
			yield return true;
		}

		playMovieData.callback();
	}

	public void prologueEnd()
	{
		AudioManager2.SetAudioListener(false);
		LocationEntityBase<Opening>.getInstance().isPrologueEnd = true;

		// The tween and the page coroutine are removed before the prologue object is destroyed, so
		// neither keeps acting on it.
		if(currenttween)
			MonoBehaviour.DestroyImmediate(currenttween);

		if(prologue_coroutine != null) 
			LocationEntityBase<Opening>.getInstance().StopCoroutine(prologue_coroutine);

		MonoBehaviour.Destroy(LocationEntityBase<Opening>.getInstance().prologue);
	}

	public void prologueSkip()
	{
		if(OnSkipPrologue != null)
		{
			OnSkipPrologue();
			OnSkipPrologue = null;
		}
	}

	void Attach_Prologue_Label(VALVORIASendMessageTelegram args) 
	{
		UILabel label = args.gameObject.GetComponent<UILabel>();
		if(label)
		{
			// Entries are trimmed and blank ones dropped, so "a, ,b" gives two pages, "a" and "b".
			prologueSetting.messages = args.Parameter.Split(',').Select(m => m.Trim()).Where(m => ! string.IsNullOrEmpty(m) ).ToArray();
			prologueSetting.label = label;

			prologue_coroutine = LocationEntityBase<Opening>.getInstance().StartCoroutine(textpages());
		}
	}

	void Attach_Prologue(VALVORIASendMessageTelegram args) 
	{
		prologue = args.gameObject;

		// Needs five values, for example "10, 1.5, 2, 2, 2". Fewer values or one that cannot be
		// parsed throws.
		string[] value = args.Parameter.Split(',').Select(c => c.Trim()).ToArray();

		prologueSetting = new PrologueSetting
		{
			textwrite = Int32.Parse(value[0]),
			pagewait = float.Parse(value[1]),
			fadetime = float.Parse(value[2]),
			pagetime = float.Parse(value[3]),
			closetime = float.Parse(value[4]),
		};
	}

	IEnumerator textpages()
	{
		SkipButtonController.SetActive(true, () => {
			LocationEntityBase<BackGroundFrame>.getInstance().state.OnBackButton();
		});

		GameObject target = prologueSetting.label.gameObject;
		for(int i = 0; prologueSetting.messages.Length > i; i++)
		{
			// Sets the label to full alpha with a zero-length tween before typing each page.
			currenttween = NGUIUtil_TweenController.BeginTween(target, 0, 1);
			IEnumerator writer = textslowwriter(prologueSetting.label, prologueSetting.messages[i]);
			while(writer.MoveNext())
				yield return true;
			// The fade over fadetime and the pagetime wait both start here, so a pagetime shorter
			// than fadetime starts the next page mid-fade.
			currenttween = NGUIUtil_TweenController.BeginTween(target, prologueSetting.fadetime, 0, UITweener.Method.Linear);
			yield return new WaitForSeconds(prologueSetting.pagetime);
		}
		currenttween = NGUIUtil_TweenController.BeginTween(prologueSetting.label.gameObject.GetComponentInParent<UIPanel>().gameObject, prologueSetting.closetime, 0, UITweener.Method.Linear);

		// The Timer's delay equals the panel fade, so prologueEnd runs as the fade finishes.
		LocationEntityBase<Opening>.getInstance().gameObject
			.AddComponent<Timer>()
			.WaitForCallback(prologueSetting.closetime, () => LocationEntityBase<Opening>.getInstance().prologueEnd());
	}

	IEnumerator textslowwriter(
		UILabel c,
		string message
	)
	{
		OnSkipPrologue = () => {
			c.text = message;
		};

		string view = string.Empty;
		// Also stops once prologueSkip has cleared OnSkipPrologue; by then the skip action has
		// already shown the full message.
		for(int i = 0; message.Length > view.Length && OnSkipPrologue != null; )
		{
			view += message[i];
			c.text = view;
			i++;
			// Yields textwrite minus one frames per character, so 10 gives 9 frames and any value
			// of 1 or less types without waiting.
			for(int time = prologueSetting.textwrite; --time > 0;)
				yield return true;
		}
		// Cleared so that a skip during the page hold does nothing.
		OnSkipPrologue = null;

		for(float endwait = prologueSetting.pagewait; (endwait -= Time.deltaTime) > 0; )
		{
			yield return true;
		}
	}

}
#endregion
