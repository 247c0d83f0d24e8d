using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Sends the WebProtocol requests to the game server: the request's table goes as a form (nested
/// tables as JSON) to SERVER_URL + its path with the login cookie, and the answer is handed to the
/// request's own response, whose code and message come from the answer. A request that gets no
/// usable answer comes back with a non-zero code, which every caller treats as a failure.
/// </summary>
public class WebServerManagerInstance : MonoBehaviour
{
	public delegate WebProtocol.Request RequstDelegate();
	public delegate void ResponseDelegate(WebProtocol.Response res);

	// The same host as the other fixed addresses of the game; GAME_SERVER routes it to this machine.
	public const string SERVER_URL = "http://203.0.113.10/";

	// Codes for answers the server did not give; the server's own codes are 0 and up.
	public const int CODE_FAILED = -1;			// no answer, an HTTP error or an answer that is not JSON
	public const int CODE_INVALID_REQUEST = -2;	// the request would not build its data

	private static WebServerManagerInstance _instance = null;

	public static WebServerManagerInstance Instance()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType(typeof(WebServerManagerInstance)) as WebServerManagerInstance;
			if (_instance == null)
			{
				GameObject go = new GameObject("WebServerManagerInstance");
				_instance = go.AddComponent<WebServerManagerInstance>();
				DontDestroyOnLoad(go);
			}
		}
		return _instance;
	}

	public void AsyncProcess(RequstDelegate request, ResponseDelegate response)
	{
		StartCoroutine(Process(request, response));
	}

	private IEnumerator Process(RequstDelegate request, ResponseDelegate response)
	{
		WebProtocol.Request req = request();
		WebProtocol.Response res = req.GetResponseInstance() as WebProtocol.Response;
		if (res == null)
			res = new WebProtocol.Response();

		Hashtable data = req.GetRequestData();
		if (data == null)
		{
			res.code = CODE_INVALID_REQUEST;
			res.message = "invalid request";
			NL.Log("WebServerManagerInstance: " + req.GetType().Name + " " + res.message);
			response(res);
			yield break;
		}

		WWWForm form = new WWWForm();
		foreach (DictionaryEntry entry in data)
			form.AddField(entry.Key.ToString(), FieldValue(entry.Value));

		Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
		string cookie = WebProtocol.Cookie.Instance().GetCookie();
		if (!string.IsNullOrEmpty(cookie))
			headers["Cookie"] = cookie;

		WWW www = new WWW(SERVER_URL + req.GetURL(), form.data, headers);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			res.code = CODE_FAILED;
			res.message = www.error;
		}
		else
		{
			try
			{
				res.ReceiveWWW(www);
				res.ReceiveResponse(www.text);

				JSONNode answer = JSON.Parse(www.text);
				if (answer == null || answer["code"] == null)
				{
					res.code = CODE_FAILED;
					res.message = "no code in the answer";
				}
				else
				{
					res.code = answer["code"].AsInt;
					res.message = answer["message"].Value;
				}
			}
			catch (Exception e)
			{
				res.code = CODE_FAILED;
				res.message = e.Message;
			}
		}

		if (res.code != 0)
			NL.Log("WebServerManagerInstance: " + req.GetURL() + " code " + res.code + " " + res.message);
		response(res);
	}

	/// <summary>A form value: text as it is, a nested table as JSON, null as empty.</summary>
	private static string FieldValue(object value)
	{
		if (value == null)
			return string.Empty;
		if (value is Hashtable)
			return JSONPaser.Encoding((Hashtable)value);
		return value.ToString();
	}
}
