// NGUI plug-in stand-in: UITweener, TweenAlpha, TweenPosition. Driven by Update, a tween reaches its end value
// over its duration, then runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] bool mStarted;
	[NonSerialized] float mStartTime;
	[NonSerialized] float mDuration;
	[NonSerialized] float mAmountPerDelta = 1000f;
	[NonSerialized] float mFactor;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Start() { Update(); }

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? RealTime.time : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current == null)
			{
				current = this;
				var list = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(list);
				foreach (var d in list) if (!d.oneShot) EventDelegate.Add(onFinished, d, d.oneShot);
				current = null;
			}
		}
		else Sample(mFactor, false);
	}

	void OnDisable() { mStarted = false; }

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(val * Mathf.PI * 2f) / (Mathf.PI * 2f); break;
			case Method.BounceIn: val = BounceLogic(val); break;
			case Method.BounceOut: val = 1f - BounceLogic(1f - val); break;
		}
		// Unlike NGUI's tweener, the eased value goes to OnUpdate unchanged. There is no animation
		// curve to evaluate it through, and the ease-in and ease-out methods have no steeper-curve
		// squaring.
		OnUpdate(val, isFinished);
	}

	static float BounceLogic(float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if (val < 0.909090f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets or adds the tween on go and restarts it forward, once, over duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	protected void EndAtOnce()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null) mRect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>();
			return mRect;
		}
	}

	public float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set { if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndAtOnce();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		comp.EndAtOnce();
		return comp;
	}
}
