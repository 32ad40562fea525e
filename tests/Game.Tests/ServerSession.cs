using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using GameServerStub;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>A logged-in session on the server stand-in, got by running the start as the Player does.</summary>
public class ServerSession : IDisposable
{
	readonly GameServer server = new GameServer();
	public readonly string url;
	public readonly List<string> log = new List<string>();
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>The user's item counts by item_id as the start loaded them (other tests change them later).</summary>
	public readonly Dictionary<int, int> startItems;

	public ServerSession()
	{
		url = server.Start(0);
		EngineHost.Log = s => { log.Add(s); Console.WriteLine(s); };
		Boot();
		startItems = ILoadJsonUserDefault<GetItemUserData>.GetInstance().GetAll().Values.ToDictionary(i => i.item_id, i => i.num);
	}

	/// <summary>
	/// The first scene on a new device (the saved account that an earlier test left in the game's
	/// process-wide save cache deleted), a tap on the boot frame, the terms agreed, frames until the login check has passed.
	/// </summary>
	void Boot()
	{
		FirstScene.Build(url, data);
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null && LocationEntityBase<BootFrame>.getInstance().IsLocationReady && EngineHost.FindPath("BootFrame/TouchScreen") != null, 2000));
		EngineHost.OnMainThread(() => Account.DeleteAll());
		FirstScene.Tap("BootFrame/TouchScreen");
		StartTests.Agree();
		Assert.True(EngineHost.RunUntil(() => Account.isLogin && ParameterUserProfile.OwnerProfile != null && ParameterUserProfile.OwnerProfile.gameuserId == Account.Param.gameuser_id && LocationEntityBase<MonsterManager>.getInstance() != null, 3000));
		EngineHost.RunFrames(30);
	}

	/// <summary>A loader added as the screens add it, its fields set, run until it has loaded.</summary>
	public static T Call<T>(Action<T> set = null) where T : ILoadStreamUser
	{
		T c = null;
		EngineHost.OnMainThread(() => { c = new GameObject("test." + typeof(T).Name).AddComponent<T>(); if (set != null) { set(c); } });
		Assert.True(EngineHost.RunUntil(() => c.isLoaded(), 600), typeof(T).Name + " did not load");
		EngineHost.RunFrames(2);
		return c;
	}

	/// <summary>The screens' re-read of the user's data (MonsterManager) and profile (OwnerProfileManager).</summary>
	public static void Reload()
	{
		EngineHost.OnMainThread(() => MonsterManager.Reload(true));
		EngineHost.OnMainThread(() => OwnerProfileManager.Reload(false));
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<MonsterManager>.getInstance().isFinishReload() && LocationEntityBase<OwnerProfileManager>.getInstance().isFinishReload(), 600));
		EngineHost.RunFrames(2);
	}

	public static Dictionary<string, TrnMonster> Monsters { get { return ILoadJsonUserDefault<TrnMonster>.GetInstance().GetAll(); } }

	/// <summary>A call by another device, straight to the server: the answer's data.</summary>
	public JsonData Post(string api, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i + 1 < fields.Length; i += 2) { form[fields[i]] = fields[i + 1]; }
		using (var http = new HttpClient())
		{
			var answer = http.PostAsync(url + "index.php?api=" + api, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			return JsonMapper.ToObject(answer)["data"];
		}
	}

	public void Dispose()
	{
		EngineHost.Log = Console.WriteLine;
		EngineHost.OnMainThread(() => Account.DeleteAll());
		EngineHost.Reset();
		server.Stop();
		if (Directory.Exists(data)) { Directory.Delete(data, true); }
	}
}
