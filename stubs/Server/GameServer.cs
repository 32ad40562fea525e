// Stands in for the game server: a small HTTP server on 127.0.0.1 that answers the game's API
// calls (POST .../index.php?api=NAME with form fields) from its own state, seeded from seed.json.
// Every answer is {"result_code", "data_status", "server_time", "data"}, as ILoadJsonUserNlib reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServerStub
{
	public partial class GameServer : IDisposable
	{
		HttpListener listener;
		Thread loop;
		readonly object gate = new object();
		readonly JsonData seed;
		readonly Dictionary<string, JsonData> users = new Dictionary<string, JsonData>();
		readonly Random random = new Random(1);
		int nextUser = 1;

		/// <summary>
		/// How far the server's clock runs ahead of the machine's: a host's setting, so that a new day starts.
		/// </summary>
		public TimeSpan Clock;

		public GameServer(string seedFile = null)
		{
			seedFile = seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			seed = JsonMapper.ToObject(File.ReadAllText(seedFile));
			handlers = Handlers();
			SeedPlayers();
		}

		/// <summary>
		/// The API names that this server answers.
		/// </summary>
		public IEnumerable<string> ApiNames { get { return handlers.Keys; } }

		/// <summary>
		/// Listens on 127.0.0.1 at port (0: any free port) and gives the base address.
		/// </summary>
		public string Start(int port)
		{
			if (port == 0) {
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			string url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			loop = new Thread(Serve) { IsBackground = true, Name = "GameServerStub" };
			loop.Start();
			return url;
		}

		/// <summary>
		/// The server's state of one user (for a look at what the calls changed), or null.
		/// </summary>
		public string UserState(string gameuserId)
		{
			JsonData user;
			// Written afresh (ToJson() keeps a text that later changes inside it leave stale).
			var w = new JsonWriter();
			lock (gate) { if (!users.TryGetValue(gameuserId, out user)) return null; user.ToJson(w); }
			return w.ToString();
		}

		public void Stop()
		{
			if (listener == null) return;
			try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
			listener = null;
		}

		public void Dispose()
		{
			Stop();
		}

		void Serve()
		{
			var l = listener;
			while (l != null && l.IsListening) {
				HttpListenerContext context;
				try { context = l.GetContext(); } catch (Exception) { return; }
				try { Answer(context); } catch (Exception e) { Console.Error.WriteLine("GameServerStub: " + e); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			var form = ReadForm(context.Request);
			string api = form.ContainsKey("api") ? form["api"] : string.Empty;
			int status = 200;
			JsonData answer;
			Func<Call, JsonData> handler;
			if (!handlers.TryGetValue(api, out handler)) {
				status = 404;
				answer = Envelope(1002, 0, Obj());
			} else {
				lock (gate) {
					var call = new Call(form);
					try {
						call.user = (api == "Login" || api == "CreateAccount" || api == "TakeoverCheck") ? null : SessionUser(call);
						answer = Envelope(0, call.status, handler(call) ?? Obj());
						answer["data_status"] = call.status;
					} catch (ApiError e) {
						answer = Envelope(e.code, 0, Obj());
					}
				}
			}
			byte[] body = Encoding.UTF8.GetBytes(answer.ToJson());
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.OutputStream.Close();
		}

		JsonData Envelope(int result, int dataStatus, JsonData data)
		{
			var e = Obj();
			e["result_code"] = result;
			e["data_status"] = dataStatus;
			e["server_time"] = Now();
			e["data"] = data;
			return e;
		}

		/// <summary>
		/// The query's fields and the posted form's (url-encoded or multipart).
		/// </summary>
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			var form = new Dictionary<string, string>();
			foreach (string k in request.QueryString.AllKeys.Where(k => k != null)) form[k] = request.QueryString[k];
			if (!request.HasEntityBody) return form;
			string body;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			string type = request.ContentType ?? string.Empty;
			int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (type.StartsWith("multipart/form-data") && b >= 0) {
				string boundary = "--" + type.Substring(b + 9).Trim('"');
				foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None)) {
					int n = part.IndexOf("name=\"");
					int head = part.IndexOf("\r\n\r\n");
					if (n < 0 || head < 0) continue;
					string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
					string value = part.Substring(head + 4);
					form[name] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
				}
			} else {
				foreach (var pair in body.Split('&').Where(c => c.Length > 0)) {
					int eq = pair.IndexOf('=');
					string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
					form[k] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
			}
			return form;
		}

		/// <summary>
		/// One call: its fields, the caller's account, and the data status to answer with.
		/// </summary>
		public class Call
		{
			public readonly Dictionary<string, string> form;
			public JsonData user;
			public int status;
			public Call(Dictionary<string, string> form) { this.form = form; }
			public string Str(string key) { string v; return form.TryGetValue(key, out v) ? v : string.Empty; }
			public int Int(string key) { int v; return int.TryParse(Str(key), out v) ? v : 0; }
			public List<int> Ints(string key) { return Str(key).Split(',').Select(c => { int v; return int.TryParse(c, out v) ? v : 0; }).Where(c => c != 0).ToList(); }
		}

		class ApiError : Exception
		{
			public readonly int code;
			public ApiError(int code) : base("result " + code) { this.code = code; }
		}

		JsonData SessionUser(Call call)
		{
			JsonData user;
			if (!users.TryGetValue(call.Str("gameuser_id"), out user) || Str(user, "session_key") != call.Str("session_key") || call.Str("session_key") == string.Empty) {
				throw new ApiError(10000);
			}
			return user;
		}

		#region json helpers
		static JsonData Obj() { var d = new JsonData(); d.SetJsonType(JsonType.Object); return d; }
		static JsonData Arr(IEnumerable<JsonData> items = null)
		{
			var d = new JsonData(); d.SetJsonType(JsonType.Array);
			if (items != null) foreach (var c in items) d.Add(c);
			return d;
		}
		// ToJson() gives a node's text as first written; a writer walks the tree as it is now.
		static JsonData Copy(JsonData d) { var w = new JsonWriter(); d.ToJson(w); return JsonMapper.ToObject(w.ToString()); }
		static bool Has(JsonData d, string key) { return d != null && d.IsObject && d.Keys.Contains(key); }
		static string Str(JsonData d, string key) { return Has(d, key) && d[key] != null ? d[key].ToString() : string.Empty; }
		static int Int(JsonData d, string key) { int v; return Has(d, key) && d[key] != null && int.TryParse(d[key].ToString(), out v) ? v : 0; }
		static IEnumerable<JsonData> Items(JsonData d) { for (int i = 0; d != null && d.IsArray && i < d.Count; i++) yield return d[i]; }
		static JsonData List(JsonData user, string key) { if (!Has(user, key)) user[key] = Arr(); return user[key]; }
		static void RemoveWhere(JsonData user, string key, Func<JsonData, bool> drop) { user[key] = Arr(Items(List(user, key)).Where(c => !drop(c)).ToList()); }
		static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
		static JsonData Date(DateTime t) { var d = Obj(); d["date"] = t.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"); d["timezone_type"] = 3; d["timezone"] = "UTC"; return d; }
		#endregion
	}
}
