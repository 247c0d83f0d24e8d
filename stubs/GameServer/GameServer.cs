// Stand-in for the game's servers: a small HTTP server on 127.0.0.1 answering the WebProtocol API
// (authorized/*, consume/*, play/*), the fixed table addresses (game/*, tarak/*, AES-wrapped "datas" through the
// game's own Encoder) and the ad config, keeping each user's data in memory; and the PvP socket server
// (PvpServer). Start(port) runs both in-process; Stop() ends them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
	TcpListener _listener;
	CancellationTokenSource _stop;
	readonly WebApi _api = new WebApi();

	/// <summary>The web port, once started.</summary>
	public int Port { get; private set; }
	/// <summary>The PvP socket server, once started.</summary>
	public PvpServer Pvp { get; private set; }
	public int SocketPort { get { return Pvp == null ? 0 : Pvp.Port; } }
	/// <summary>Raised with each web request and the answer it got.</summary>
	public event Action<HttpRequest, HttpResponse> Answered;

	/// <summary>Starts the web server and the socket server; a port of 0 takes any free one.</summary>
	public void Start(int port, int socketPort)
	{
		_stop = new CancellationTokenSource();
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
		Pvp = new PvpServer();
		Pvp.Start(socketPort);
		Task.Run(() => AcceptLoop(_stop.Token));
	}

	public void Stop()
	{
		if (_stop == null) return;
		_stop.Cancel();
		_listener.Stop();
		Pvp.Stop();
		_stop = null;
	}

	async Task AcceptLoop(CancellationToken token)
	{
		while (!token.IsCancellationRequested)
		{
			TcpClient client;
			try { client = await _listener.AcceptTcpClientAsync(token); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				HttpRequest request = HttpRequest.Read(stream);
				if (request == null) return;
				HttpResponse response = _api.Handle(request);
				Answered?.Invoke(request, response);
				response.Write(stream);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[server] " + e.Message);
			}
		}
	}
}

/// <summary>One HTTP request: method, path, headers (names in lower case) and the form or query fields.</summary>
public class HttpRequest
{
	public string Method;
	public string Path;
	public Dictionary<string, string> Headers = new Dictionary<string, string>();
	public Dictionary<string, string> Form = new Dictionary<string, string>();

	public string Field(string name) { return Form.TryGetValue(name, out string v) ? v : null; }
	public int IntField(string name, int otherwise = 0)
	{
		return int.TryParse(Field(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : otherwise;
	}

	/// <summary>The value of the named cookie in the Cookie header, or null.</summary>
	public string Cookie(string name)
	{
		if (!Headers.TryGetValue("cookie", out string all)) return null;
		foreach (string part in all.Split(';'))
		{
			string[] kv = part.Trim().Split('=', 2);
			if (kv.Length == 2 && kv[0] == name) return kv[1];
		}
		return null;
	}

	public static HttpRequest Read(Stream stream)
	{
		List<byte> head = new List<byte>();
		int b;
		while ((b = stream.ReadByte()) >= 0)
		{
			head.Add((byte)b);
			int n = head.Count;
			if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n') break;
			if (n > 65536) return null;
		}
		if (b < 0) return null;

		string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
		string[] first = lines[0].Split(' ');
		if (first.Length < 2) return null;
		HttpRequest request = new HttpRequest { Method = first[0] };
		string target = first[1];
		int q = target.IndexOf('?');
		request.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q)).TrimStart('/');
		if (q >= 0) ParseForm(target.Substring(q + 1), request.Form);

		foreach (string line in lines.Skip(1))
		{
			int colon = line.IndexOf(':');
			if (colon > 0) request.Headers[line.Substring(0, colon).Trim().ToLowerInvariant()] = line.Substring(colon + 1).Trim();
		}

		if (request.Headers.TryGetValue("content-length", out string length) && int.TryParse(length, out int size) && size > 0)
		{
			byte[] body = new byte[size];
			int read = 0;
			while (read < size)
			{
				int r = stream.Read(body, read, size - read);
				if (r <= 0) return null;
				read += r;
			}
			ParseForm(Encoding.UTF8.GetString(body), request.Form);
		}
		return request;
	}

	static void ParseForm(string text, Dictionary<string, string> form)
	{
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : string.Empty;
		}
	}

	static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
}

public class HttpResponse
{
	public int Status = 200;
	public string ContentType = "application/json; charset=utf-8";
	public string Body = string.Empty;
	public string SetCookie;

	public static HttpResponse Json(object value) { return new HttpResponse { Body = JsonSerializer.Serialize(value) }; }
	public static HttpResponse Text(string text) { return new HttpResponse { Body = text, ContentType = "text/plain; charset=utf-8" }; }

	public void Write(Stream stream)
	{
		byte[] body = Encoding.UTF8.GetBytes(Body);
		StringBuilder head = new StringBuilder();
		head.Append("HTTP/1.1 ").Append(Status).Append(Status == 200 ? " OK" : " Not Found").Append("\r\n");
		head.Append("Content-Type: ").Append(ContentType).Append("\r\n");
		head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
		if (SetCookie != null) head.Append("Set-Cookie: ").Append(SetCookie).Append("\r\n");
		head.Append("Connection: close\r\n\r\n");
		byte[] h = Encoding.ASCII.GetBytes(head.ToString());
		stream.Write(h, 0, h.Length);
		stream.Write(body, 0, body.Length);
		stream.Flush();
	}
}
