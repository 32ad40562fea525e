using System.Collections;
using UnityEngine;

/// <summary>
/// Screen filter: Reset covers the screen over stepTime, waits until toChange is set or its waiter
/// reports loading done, then Out uncovers it.
/// </summary>
public class ACIFader : ActionCoroutineInprementBase<ACIFader>
{
	public float alpha;
	ADCLoadWaiter delegater;

	public ACIFader setDelegater(ADCLoadWaiter d)
	{
		delegater = d;
		return this;
	}

	TweenAlpha tween;

	/// <summary>
	/// The filter's alpha goes through a (stopped) TweenAlpha on a panel, which BackGroundFrame.ScreenAlpha also sets.
	/// </summary>
	void Awake()
	{
		if (GetComponentInChildren<UIRect>() == null) {
			gameObject.AddComponent<UIPanel>();
		}
		tween = GetComponentInChildren<TweenAlpha>();
		if (tween == null) {
			tween = GetComponentInChildren<UIRect>().gameObject.AddComponent<TweenAlpha>();
			tween.enabled = false;
		}
		apply(0f);
	}

	void apply(float a)
	{
		alpha = a;
		tween.value = a;
	}

	IEnumerator fade(float to)
	{
		float from = alpha;
		for (float t = 0f; t < stepTime; t += Time.deltaTime) {
			apply(Mathf.Lerp(from, to, t / stepTime));
			yield return null;
		}
		apply(to);
	}

	protected override IEnumerator ActionOfIn()
	{
		yield return StartCoroutine(fade(1f));
	}

	protected override IEnumerator ActionOfOut()
	{
		yield return StartCoroutine(fade(0f));
	}

	protected override IEnumerator ActionOfReset()
	{
		yield return StartCoroutine(fade(1f));
		yield return StartCoroutine(ActionOfWait());
	}

	protected override IEnumerator ActionOfWait()
	{
		while (!toChange && (delegater == null || !delegater.isChange())) {
			yield return null;
		}
		toChange = false;
		yield return StartCoroutine(fade(0f));
	}
}
