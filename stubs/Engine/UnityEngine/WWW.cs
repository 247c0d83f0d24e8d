// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient (POST with a form or bytes, GET
// without). The environment variable GAME_SERVER (by default http://127.0.0.1:8080) replaces the scheme, host
// and port of every URL, so the fixed addresses the game names reach the server stand-in on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool _done;
		byte[] _bytes = new byte[0];

		public string url { get; private set; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public bool isDone { get { return _done; } }
		public float progress { get { return _done ? 1f : 0f; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Route(url));
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}
			Task.Run(() => Send(request));
		}

		/// <summary>The URL with its scheme, host and port replaced by GAME_SERVER, or by this machine's port 8080 when that is unset.</summary>
		public static string Route(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8080";
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return url;
			return server.TrimEnd('/') + u.PathAndQuery;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using HttpResponseMessage response = await _client.SendAsync(request);
				_bytes = await response.Content.ReadAsByteArrayAsync();
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
				foreach (var pair in response.Headers.Concat(response.Content.Headers))
					h[pair.Key.ToUpperInvariant()] = string.Join(", ", pair.Value);
				responseHeaders = h;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
			}
			_done = true;
		}

		/// <summary>Holds the frame until the answer is in, so game time does not run ahead of the network.</summary>
		internal bool WaitUntilDone(int milliseconds = 30000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!_done && DateTime.Now < end) System.Threading.Thread.Sleep(2);
			return _done;
		}

		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get
			{
				return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
			}
		}
	}
}
