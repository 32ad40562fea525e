// Engine stand-in: UnityEngine.WWW and WWWForm (file:// and http(s):// for real through HttpClient, done when a frame sees it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public sealed class WWWForm
	{
		List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();
		string m_boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_boundary + "\"" } };
			}
		}
		public byte[] data
		{
			get
			{
				if (m_files.Count == 0)
					return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
				var ms = new MemoryStream();
				Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (var f in m_fields) w("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in m_files)
				{
					w("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length);
					w("\r\n");
				}
				w("--" + m_boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient();
		static List<WWW> s_pending = new List<WWW>();

		Task<Tuple<byte[], string, Dictionary<string, string>>> m_task;
		CancellationTokenSource m_cancel = new CancellationTokenSource();
		byte[] m_bytes;
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();
		AssetBundle m_bundle;
		string m_cacheFile;

		public string url { get; private set; }
		public bool isDone { get; private set; }
		/// <summary>
		/// This jumps straight from 0 to 1 here, while Unity reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// The priority is stored but changes nothing here.
		/// </summary>
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		public string error { get { return m_error; } }
		public byte[] bytes { get { return isDone ? m_bytes ?? new byte[0] : null; } }
		public string text { get { return isDone && m_bytes != null ? Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF') : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_headers; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || m_error != null || m_bytes == null || m_bytes.Length == 0) return null;
				if ((object)m_bundle == null) m_bundle = new AssetBundle(NameOf(url), m_bytes);
				return m_bundle;
			}
		}

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_task = Fetch(url, postData, headers, m_cancel.Token);
			s_pending.Add(this);
		}

		internal static string NameOf(string url)
		{
			var s = url.Split('?')[0].TrimEnd('/');
			return Path.GetFileNameWithoutExtension(s.Substring(s.LastIndexOf('/') + 1));
		}

		static async Task<Tuple<byte[], string, Dictionary<string, string>>> Fetch(string url, byte[] post, Dictionary<string, string> headers, CancellationToken ct)
		{
			var h = new Dictionary<string, string>();
			try
			{
				if (url.StartsWith("file://") || !url.Contains("://"))
				{
					string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
					if (!File.Exists(path)) return Tuple.Create((byte[])null, "Couldn't open file " + path, h);
					return Tuple.Create(await File.ReadAllBytesAsync(path, ct).ConfigureAwait(false), (string)null, h);
				}
				var req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (post != null) req.Content = new ByteArrayContent(post);
				if (headers != null)
					foreach (var kv in headers)
						if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
				using (var res = await s_http.SendAsync(req, ct).ConfigureAwait(false))
				{
					h["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var kv in res.Headers.Concat(res.Content.Headers)) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					var body = await res.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
					string err = res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase;
					return Tuple.Create(body, err, h);
				}
			}
			catch (OperationCanceledException) { return Tuple.Create((byte[])null, "aborted", h); }
			catch (Exception e) { return Tuple.Create((byte[])null, e.InnerException?.Message ?? e.Message, h); }
		}

		internal static void Poll(float wait)
		{
			if (s_pending.Count == 0) return;
			// The answers come in the frame after the request, however busy the machine (a server that
			// doesn't answer in half a minute is left for later frames): the frames a job takes are the same each run.
			Task.WaitAll(s_pending.Select(w => (Task)w.m_task).ToArray(), 30000);
			foreach (var w in s_pending.ToArray())
			{
				if (!w.m_task.IsCompleted) continue;
				s_pending.Remove(w);
				var r = w.m_task.Result;
				w.m_bytes = r.Item1;
				w.m_error = r.Item2;
				w.m_headers = r.Item3;
				if (w.m_cacheFile != null && w.m_error == null && w.m_bytes != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(w.m_cacheFile));
					File.WriteAllBytes(w.m_cacheFile, w.m_bytes);
				}
				w.isDone = true;
			}
		}
		internal static void AbortAll()
		{
			foreach (var w in s_pending.ToArray()) w.m_cancel.Cancel();
			s_pending.Clear();
		}

		public void Dispose()
		{
			if (s_pending.Remove(this)) m_cancel.Cancel();
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
		/// <summary>
		/// The crc is ignored here, while Unity checks the downloaded data against a crc that is
		/// not zero.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			string file = Caching.FileOf(url, version);
			if (File.Exists(file)) return new WWW("file://" + file) { url = url };
			return new WWW(url) { m_cacheFile = file };
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
