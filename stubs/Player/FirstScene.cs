// Host stand-in: the first scene as the engine would load it: one GameObject holding OnBoot and the
// inspector values of its components (UrlTarget, LoaderSetting, DevelopPlayerSettings; the develop
// build's log window DebugLogManager and its error switch LogExceptionView), the server
// address pointed at the given (loopback) address. Also what a touch does for the Player's script.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class FirstScene
{
	/// <summary>Resets the engine, points its folders at the shipped data and builds the scene.</summary>
	public static GameObject Build(string server, string data = null)
	{
		GameObject scene = null;
		EngineHost.OnMainThread(() => scene = BuildOnMainThread(server, data));
		return scene;
	}

	static GameObject BuildOnMainThread(string server, string data)
	{
		EngineHost.Reset();
		EngineHost.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		EngineHost.PersistentDataPath = data ?? Path.Combine(AppContext.BaseDirectory, "persistent");
		Directory.CreateDirectory(EngineHost.PersistentDataPath);

		// The scene's values are in place before any Awake, as when the engine loads a scene.
		var go = new GameObject("OnBoot");
		go.SetActive(false);
		var url = go.AddComponent<UrlTarget>();
		url.urlSetting.Add(new UrlTarget.UrlSetting
		{
			name = "Develop",
			ApiAdress = server.TrimEnd('/'),
			AssetBudle = server.TrimEnd('/'),
			Webview = server.TrimEnd('/'),
			playersetting = new UrlTarget.PlayerSettingCustomizse() { code = "", sslcode = "" },
		});
		var loader = go.AddComponent<LoaderSetting>();
		go.AddComponent<DevelopPlayerSettings>();
		go.AddComponent<DebugLogManager>();
		go.AddComponent<LogExceptionView>();
		go.AddComponent<OnBoot>();
		foreach (var c in go.GetComponents<Component>()) { Deserialized(c, 0); }
		loader.setting_AssetBundleLoad.USE_BACKGROUNDLOAD_ONBOOT = true;
		loader.setting_AssetBundleLoad.KEEP_NOCACHEFILE = true;
		loader.graphicPerformanceSettings = new[] {
			new GraphicPerformanceSetting() { patform = LoaderSetting_Method.Platforms.WebPlayer },
			new GraphicPerformanceSetting() { patform = LoaderSetting_Method.Platforms.Android },
			new GraphicPerformanceSetting() { patform = LoaderSetting_Method.Platforms.iPhone },
		};
		var develop = go.GetComponent<DevelopPlayerSettings>();
		develop.openingSetting.movie_bundle = "Opening";
		develop.openingSetting.movie_resource = "OpeningMovie";
		// One battle camera setting for each camera type: default, near, far.
		foreach (var type in Enum.GetValues(typeof(BattleCameraSwitchSetting.Cameratype))) { develop.battleCameraSwitchSettings.Add(new BattleCameraSwitchSetting() { hpgauge_font_size = 20 }); }
		// One screen setting for each graphic quality: low, middle, high.
		loader.ScreenResolutionSettings.Add(new ScreenResolution.Setting() { width = 960 });
		loader.ScreenResolutionSettings.Add(new ScreenResolution.Setting() { width = 1280 });
		loader.ScreenResolutionSettings.Add(new ScreenResolution.Setting() { width = 1920 });
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// What the engine's scene loading gives every serialized field: an object for each
	/// [Serializable] class, empty lists, arrays and strings, in place of null.
	/// </summary>
	static void Deserialized(object o, int depth)
	{
		if (o == null || depth > 6) { return; }
		foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) { continue; }
			var t = f.FieldType;
			if (f.GetValue(o) != null) { if (t.IsSerializable && t.IsClass && t != typeof(string)) { Deserialized(f.GetValue(o), depth + 1); } continue; }
			if (t == typeof(string)) { f.SetValue(o, ""); }
			else if (t.IsArray) { f.SetValue(o, System.Array.CreateInstance(t.GetElementType(), 0)); }
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(o, System.Activator.CreateInstance(t)); }
			else if (t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(System.Type.EmptyTypes) != null)
			{
				var v = System.Activator.CreateInstance(t);
				f.SetValue(o, v);
				Deserialized(v, depth + 1);
			}
		}
	}

	/// <summary>What NGUI does for a touch: the object's OnClick message (a UIButton runs its onClick).</summary>
	public static void Tap(string path) { EngineHost.OnMainThread(() => TapOnMainThread(path)); }

	/// <summary>
	/// The object at the path if a finger can reach it, as NGUI's touch reaches only an object active in the
	/// hierarchy whose collider is on (a disabled UIButton turns its collider off); else null, logged.
	/// </summary>
	static GameObject Touchable(string command, string path)
	{
		var go = EngineHost.FindPath(path);
		if (go == null) { Debug.Log("{0}: no object {1}", command, path); return null; }
		if (!Reachable(go))
		{
			Debug.Log("{0}: not touchable {1}", command, path);
			return null;
		}
		return go;
	}

	static bool Reachable(GameObject go)
	{
		var collider = go.GetComponent<Collider>();
		return go.activeInHierarchy && (collider == null || collider.enabled) && !Array.Exists(go.GetComponents<UIButton>(), b => !b.isEnabled);
	}

	/// <summary>Whether a touch would reach the object at the path now (what a player waits for before a tap).</summary>
	public static bool CanTouch(string path)
	{
		var go = EngineHost.FindPath(path);
		return go != null && Reachable(go);
	}

	static void TapOnMainThread(string path)
	{
		var go = Touchable("tap", path);
		if (go == null) { return; }
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>What NGUI does for a held touch: OnPress(true), the frames of the hold, OnPress(false), then OnClick on release.</summary>
	public static void Hold(string path, float seconds) { EngineHost.OnMainThread(() => HoldOnMainThread(path, seconds)); }

	static void HoldOnMainThread(string path, float seconds)
	{
		var go = Touchable("hold", path);
		if (go == null) { return; }
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrames(Mathf.CeilToInt(seconds / EngineHost.DeltaTime));
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>What NGUI does for a drag over a widget: OnPress(true), a frame, OnDrag(delta), a frame, OnPress(false) (no OnClick: a drag is no tap).</summary>
	public static void Drag(string path, Vector2 delta) { EngineHost.OnMainThread(() => DragOnMainThread(path, delta)); }

	static void DragOnMainThread(string path, Vector2 delta)
	{
		var go = Touchable("drag", path);
		if (go == null) { return; }
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>What NGUI does for a touch on the battle field (no widget there: it falls through to the field's FieldInterface) at a 3D object's
	/// point on the field's camera: OnPress(true), a frame, for a drag the pointer to the second object's point and OnDrag, a frame, OnPress(false).</summary>
	public static void Press3D(string path, string to) { EngineHost.OnMainThread(() => Press3DOnMainThread(path, to)); }

	static void Press3DOnMainThread(string path, string to)
	{
		GameObject go = EngineHost.FindPath(path), end = EngineHost.FindPath(to ?? path), field = FieldInterface.getInstance()?.gameObject;
		if (go == null || end == null || field == null) { Debug.Log("press: no field or object {0} {1}", path, to); return; }
		if (!field.activeInHierarchy) { Debug.Log("press: not touchable {0}", field.name); return; }
		Camera camera = FieldInterface.cameraentity.camera;
		EngineHost.MousePosition = camera.WorldToScreenPoint(go.transform.position);
		field.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
		if (to != null)
		{
			Vector3 from = EngineHost.MousePosition;
			EngineHost.MousePosition = camera.WorldToScreenPoint(end.transform.position);
			field.SendMessage("OnDrag", (Vector2)(EngineHost.MousePosition - from), SendMessageOptions.DontRequireReceiver);
			EngineHost.Frame();
		}
		field.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	public static void Type(string path, string text) { EngineHost.OnMainThread(() => TypeOnMainThread(path, text)); }

	/// <summary>The return key on a typed field: NGUI submits the input (its onSubmit).</summary>
	public static void Submit(string path)
	{
		EngineHost.OnMainThread(() => {
			var go = Touchable("submit", path);
			var input = go == null ? null : go.GetComponent<UIInput>();
			if (input == null) { Debug.Log("submit: no input at {0}", path); return; }
			input.Submit();
		});
	}

	static void TypeOnMainThread(string path, string text)
	{
		var go = Touchable("type", path);
		var input = go == null ? null : go.GetComponent<UIInput>();
		// A popup list takes the entry that the player picks.
		var popup = go == null ? null : go.GetComponent<UIPopupList>();
		// A slider: the player's drag to that value (0 to 1).
		var slider = go == null ? null : go.GetComponent<UISlider>();
		if (input == null && popup == null && slider == null) { Debug.Log("type: no input at {0}", path); return; }
		// A list that holds its entries (opened by a press) takes only one of them.
		if (input == null && popup != null && popup.items.Count > 0)
		{
			if (!popup.items.Contains(text)) { Debug.Log("type: no entry {0} in {1} ({2})", text, path, string.Join(", ", popup.items)); return; }
			Debug.Log("type: {0} picked of {1} ({2})", text, path, string.Join(", ", popup.items));
		}
		if (input != null) { input.value = text; } else if (popup != null) { popup.value = text; } else { slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }
	}
}
