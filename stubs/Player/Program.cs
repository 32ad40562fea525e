// Host stand-in: the engine's player. It builds the first scene (FirstScene), starts the game server
// stand-in on loopback unless given an address, runs frames and prints the log.
// Usage: Player [--frames N] [--script FILE] [--server URL] [--port N] [--data DIR]
// The persistent data folder is a new one for each run unless --data names one, as the server
// stand-in starts from its seed each run.
// A script has one command a line: wait N | tap PATH | type PATH TEXT | back | dump
// (back: the device's back key, down for one frame)
using System;
using System.IO;
using UnityEngine;
using GameServerStub;

static class Program
{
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
		GameServer stand_in = null;
		if (server == null)
		{
			stand_in = new GameServer();
			server = stand_in.Start(port);
			Console.WriteLine("server stand-in at {0}", server);
		}
		FirstScene.Build(server, data ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")));
		if (script == null) { EngineHost.RunFrames(frames); }
		else { RunScript(File.ReadAllLines(script)); }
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
				case "tap": FirstScene.Tap(part[1]); break;
				case "type": FirstScene.Type(part[1], part.Length > 2 ? part[2] : ""); break;
				default: Console.WriteLine("unknown command {0}", part[0]); break;
			}
		}
	}
}
