// Host stand-in: the engine's player. It builds the first scene (FirstScene), starts the game server
// stand-in on loopback unless given an address, runs frames and prints the log.
// Usage: Player [--frames N] [--script FILE] [--server URL] [--port N] [--data DIR]
// The persistent data folder is a new one for each run unless --data names one, as the server
// stand-in starts from its seed each run.
// A script has one command a line: wait N | tap PATH | hold PATH SECONDS | type PATH TEXT | back | dump | restart | tutorial-end | server-user [ID] |
// device | read NAME PATH | next-day | pause | resume | tap3d PATH | drag3d FROM TO | quests-open
// quests-open: what the Other tab's debug 'all quests open' does (LoadJsons_DebugQuestAllClear: the
// server's DebugQuestAllClear), for a stage past the story's first quests.
// tap3d / drag3d: a touch on the battle field at a 3D object's screen point (a drag: pressed at FROM's, let go at TO's).
// pause / resume: the app sent to the background and brought back (the engine's OnApplicationPause);
// the run's end closes the app (OnApplicationQuit).
// back: the device's back key, down for one frame.
// hold: a touch held for SECONDS, then let go (a long press).
// server-user: the server stand-in's state of a user (by default the account of this device).
// restart: the app closed and opened again (the first scene built anew, same server and data folder).
// tutorial-end: what the tutorial's last scene does at its close (Account.InitGame), until the
// tutorial runs to its end by taps.
// device: another device (a new data folder, nothing of this process's account store in memory)
// against the same server. read NAME PATH: the player reads a label's text off the screen; a later
// type's $NAME is that text. next-day: the server stand-in's clock a day on (a new day starts).
using System;
using System.IO;
using UnityEngine;
using GameServerStub;

static class Program
{
	static string serverUrl, dataDir;
	static GameServer stand_in;
	static readonly System.Collections.Generic.Dictionary<string, string> notes = new System.Collections.Generic.Dictionary<string, string>();

	static int Main(string[] args)
	{
		int frames = 600, port = 0;
		string script = null, server = null, data = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--frames": frames = int.Parse(args[i + 1]); break;
				case "--script": script = args[i + 1]; break;
				case "--server": server = args[i + 1]; break;
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--data": data = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option {0}", args[i]); return 2;
			}
		}
		stand_in = null;
		if (server == null)
		{
			stand_in = new GameServer();
			server = stand_in.Start(port);
			Console.WriteLine("server stand-in at {0}", server);
		}
		serverUrl = server;
		dataDir = data ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
		// The whole run on the engine's main thread, as the scripts' calls into the game are.
		EngineHost.OnMainThread(() =>
		{
			FirstScene.Build(serverUrl, dataDir);
			if (script == null) { EngineHost.RunFrames(frames); }
			else { RunScript(File.ReadAllLines(script)); }
			EngineHost.Quit();
		});
		if (stand_in != null) { stand_in.Stop(); }
		return 0;
	}

	static void RunScript(string[] lines)
	{
		foreach (var raw in lines)
		{
			var line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) { continue; }
			var part = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			Console.WriteLine("> {0}", line);
			switch (part[0])
			{
				case "wait": EngineHost.RunFrames(int.Parse(part[1])); break;
				case "dump": Console.WriteLine(EngineHost.Dump()); break;
				case "back": EngineHost.PressKey(KeyCode.Escape); break;
				case "pause": EngineHost.ApplicationPause(true); break;
				case "resume": EngineHost.ApplicationPause(false); break;
				case "tap": FirstScene.Tap(part[1]); break;
				case "tap3d": FirstScene.Press3D(part[1], null); break;
				case "drag3d": FirstScene.Press3D(part[1], part[2]); break;
				case "hold": FirstScene.Hold(part[1], float.Parse(part[2], System.Globalization.CultureInfo.InvariantCulture)); break;
				case "type": FirstScene.Type(part[1], part.Length > 2 && part[2].StartsWith("$") ? notes[part[2].Substring(1)] : part.Length > 2 ? part[2] : ""); break;
				case "read": var label = EngineHost.FindPath(part[2])?.GetComponent<UILabel>(); notes[part[1]] = label?.text; Console.WriteLine("read {0}: {1}", part[1], label?.text); break;
				case "next-day": stand_in.Clock += TimeSpan.FromDays(1); break;
				case "device":
					dataDir = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
					EngineHost.PersistentDataPath = dataDir;
					if (LocationEntityBase<BackGroundFrame>.getInstance() != null) { Account.DeleteAll(); }
					FirstScene.Build(serverUrl, dataDir);
					break;
				case "restart": FirstScene.Build(serverUrl, dataDir); break;
				case "tutorial-end": Account.InitGame(); break;
				case "quests-open": new GameObject("DebugQuestAllClear").AddComponent<LoadJsons_DebugQuestAllClear>(); break;
				case "server-user": Console.WriteLine(stand_in == null ? "no server stand-in" : stand_in.UserState(part.Length > 1 ? part[1] : Account.Param.gameuser_id)); break;
				default: Console.WriteLine("unknown command {0}", part[0]); break;
			}
		}
	}
}
