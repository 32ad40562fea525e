// iTween plug-in stand-in: MoveTo/ScaleTo/RotateTo/RotateAdd/ShakePosition/ValueTo/Stop/Hash as called.
// Each call adds an iTween component that moves the value to its end over "time", then sends "oncomplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}
	public enum LoopType { none, loop, pingPong }

	public string type;
	Hashtable args;
	Vector3 from, to;
	Vector3[] path;
	float fromValue, toValue;
	float time = 1f, delay, elapsed;
	bool isLocal, reverse;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLower()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotateadd"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (var t in target.GetComponents<iTween>()) Destroy(t);
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		if (target == null) return;
		// A new tween of a kind replaces the running one of that kind.
		foreach (var old in target.GetComponents<iTween>()) if (old.type == type) Destroy(old);
		var tw = target.AddComponent<iTween>();
		tw.type = type;
		tw.args = args;
		tw.Setup();
	}

	float Num(string key, float def) { return args.Contains(key) ? Convert.ToSingle(args[key]) : def; }

	Vector3 Axes(Vector3 v)
	{
		if (args.Contains("x")) v.x = Num("x", 0f);
		if (args.Contains("y")) v.y = Num("y", 0f);
		if (args.Contains("z")) v.z = Num("z", 0f);
		return v;
	}

	void Setup()
	{
		time = Num("time", 1f);
		delay = Num("delay", 0f);
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		if (args.Contains("easetype")) easeType = args["easetype"] is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
		if (args.Contains("looptype")) loopType = args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
		var tr = transform;
		switch (type)
		{
			case "move":
				from = isLocal ? tr.localPosition : tr.position;
				path = args["path"] as Vector3[];
				to = path != null && path.Length > 0 ? path[path.Length - 1] : args["position"] is Vector3 p ? p : Axes(from);
				break;
			case "scale":
				from = tr.localScale;
				to = args["scale"] is Vector3 s ? s : Axes(from);
				break;
			case "rotate":
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				to = args["rotation"] is Vector3 r ? r : Axes(from);
				for (int i = 0; i < 3; ++i) to[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
				break;
			case "rotateadd":
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				to = from + (args["amount"] is Vector3 a ? a : Axes(Vector3.zero));
				break;
			case "shake":
				from = isLocal ? tr.localPosition : tr.position;
				to = args["amount"] is Vector3 m ? m : Axes(Vector3.zero);
				break;
			case "value":
				fromValue = Num("from", 0f);
				toValue = Num("to", 0f);
				break;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(Ease(reverse ? 1f - t : t), t >= 1f);
		if (t < 1f) return;
		if (loopType == LoopType.none)
		{
			Destroy(this);
			Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
		}
		else
		{
			elapsed = delay;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
	}

	void Apply(float e, bool end)
	{
		var tr = transform;
		switch (type)
		{
			case "move":
				Vector3 pos;
				// Here a path runs in straight segments between its points. iTween itself moves
				// along a curved spline through them.
				if (path != null && path.Length > 1)
				{
					float f = e * (path.Length - 1);
					int i = Mathf.Min((int)f, path.Length - 2);
					pos = Vector3.Lerp(path[i], path[i + 1], f - i);
				}
				else pos = Vector3.LerpUnclamped(from, to, e);
				if (isLocal) tr.localPosition = pos; else tr.position = pos;
				break;
			case "scale":
				tr.localScale = Vector3.LerpUnclamped(from, to, e);
				break;
			case "rotate":
			case "rotateadd":
				var ang = Vector3.LerpUnclamped(from, to, e);
				if (isLocal) tr.localEulerAngles = ang; else tr.eulerAngles = ang;
				break;
			case "shake":
				var off = end ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z)) * (1f - e);
				if (isLocal) tr.localPosition = from + off; else tr.position = from + off;
				break;
			case "value":
				Send("onupdate", "onupdatetarget", Mathf.LerpUnclamped(fromValue, toValue, e));
				break;
		}
	}

	void Send(string key, string targetKey, object value)
	{
		var method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		var target = args[targetKey] as GameObject ?? gameObject;
		if (value != null) target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	// Power curves for the quad..quint and sine families; the rest run linear.
	float Ease(float t)
	{
		string n = easeType.ToString();
		float p = n.EndsWith("Quad") ? 2f : n.EndsWith("Cubic") ? 3f : n.EndsWith("Quart") ? 4f : n.EndsWith("Quint") ? 5f : 0f;
		if (n.EndsWith("Sine"))
		{
			if (n.StartsWith("easeInOut")) return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
			if (n.StartsWith("easeIn")) return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		}
		if (p == 0f) return t;
		if (n.StartsWith("easeInOut")) return t < 0.5f ? 0.5f * Mathf.Pow(2f * t, p) : 1f - 0.5f * Mathf.Pow(2f - 2f * t, p);
		if (n.StartsWith("easeIn")) return Mathf.Pow(t, p);
		return 1f - Mathf.Pow(1f - t, p);
	}
}
