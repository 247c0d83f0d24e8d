/*
 * Keeps one TCP connection and moves framed messages both ways. Outgoing requests pass through
 * Send, which stamps each header with the id from the login answer and writes under a lock.
 * Incoming frames are read on a background thread into a locked queue, and Update drains that
 * queue on the main thread, so HandleMessage reaches game objects only from there. ConnectServer
 * has to succeed first, because Send only logs and drops requests while no stream is open.
 * Disconnect sends a logout before Close clears the client and stream.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Packet;

/// <summary>
/// The multiplayer connection: a TCP client speaking the frames of Packet (MessageUtil). Connect
/// logs in with the user's name, PvPSearch asks for a match with the player's stats, and
/// SendPlayerTransform sends the hero's moves. Frames are read on a thread and handled in Update:
/// the login answer tells the lobby (ServerConnectComplete), a match hands the opponent's stats to
/// the lobby, and the opponent's moves go to CharacterManager.
/// The server is the environment variable SOCKET_SERVER ("host:port"), by default DEFAULT_HOST and
/// DEFAULT_PORT.
/// </summary>
public class SocketServerManager : MonoBehaviour
{
	public const string DEFAULT_HOST = "127.0.0.1";
	public const int DEFAULT_PORT = 9300;
	/// <summary>
	/// Milliseconds ConnectServer waits for the connection before giving up.
	/// </summary>
	private const int CONNECT_TIMEOUT = 3000;

	private static SocketServerManager _instance = null;

	private TcpClient _client;
	private NetworkStream _stream;
	private Thread _receiveThread;
	private readonly Queue<Message> _receivedMessages = new Queue<Message>();
	private readonly object _sendLock = new object();
	/// <summary>
	/// Stays 0 until the login answer sets it, so the login request itself goes out with 0 in its
	/// header.
	/// </summary>
	private uint _msgID;
	private string _userName = string.Empty;

	public static SocketServerManager GetSharedInstance()
	{
		// Looked up in the scene first; otherwise created on first use and kept across scene
		// loads.
		if (_instance == null)
		{
			_instance = FindObjectOfType(typeof(SocketServerManager)) as SocketServerManager;
			if (_instance == null)
			{
				GameObject go = new GameObject("SocketServerManager");
				_instance = go.AddComponent<SocketServerManager>();
				DontDestroyOnLoad(go);
			}
		}
		return _instance;
	}

	/// <summary>The server's host and port from SOCKET_SERVER ("host:port"), or the defaults.</summary>
	private static void GetServerAddress(out string host, out int port)
	{
		host = DEFAULT_HOST;
		port = DEFAULT_PORT;
		string setting = Environment.GetEnvironmentVariable("SOCKET_SERVER");
		if (string.IsNullOrEmpty(setting))
			return;

		// The text is split at its last colon. No colon means the whole text is the host with the
		// default port, ":9400" keeps the default host, and a port that does not parse becomes 0
		// through TryParse.
		int colon = setting.LastIndexOf(':');
		if (colon < 0)
		{
			host = setting;
			return;
		}
		if (colon > 0)
			host = setting.Substring(0, colon);
		int.TryParse(setting.Substring(colon + 1), out port);
	}

	public void ConnectServer()
	{
		// A second call while connected neither reconnects nor logs in again.
		if (_client != null && _client.Connected)
			return;

		string host;
		int port;
		GetServerAddress(out host, out port);

		try
		{
			TcpClient client = new TcpClient();
			// Wait returns false after the timeout, and the client is then closed without being
			// stored. A failed connection surfaces from Wait as an AggregateException, so the
			// catch logs the inner exception's message.
			if (!client.ConnectAsync(host, port).Wait(CONNECT_TIMEOUT))
			{
				client.Close();
				NL.Log("SocketServerManager: no answer from " + host + ":" + port);
				return;
			}
			_client = client;
			_stream = client.GetStream();
		}
		catch (Exception e)
		{
			NL.Log("SocketServerManager: cannot connect to " + host + ":" + port + " " + (e.InnerException ?? e).Message);
			return;
		}

		// The thread gets the stream as its argument and reads that stream rather than the field.
		_receiveThread = new Thread(ReceiveLoop);
		_receiveThread.IsBackground = true;
		_receiveThread.Start(_stream);

		// With no stored user id the device id is used. The name is reused for moves and logout.
		_userName = GameInformationStorage.GetSharedInstance().GetUserID();
		if (string.IsNullOrEmpty(_userName))
			_userName = SystemInfo.deviceUniqueIdentifier;

		BodyLoginRequest body = new BodyLoginRequest();
		body.UserName = Encoding.UTF8.GetBytes(_userName);
		Send(CONSTANTS.REQ_CONNECT, body);
	}

	/// <summary>Asks the server for an opponent; userData is the player's stats as JSON.</summary>
	public void PvPSearch(string userData)
	{
		BodyPvPRequest body = new BodyPvPRequest();
		body.reqFlag = 1;
		body.UserData = Encoding.UTF8.GetBytes(userData ?? string.Empty);
		Send(CONSTANTS.REQ_PVP_MATCHING, body);
	}

	/// <summary>
	/// Sends the hero's position and rotation as {"0":{x,y,z,rx,ry,rz,rw}}, the form
	/// CharacterManager.SetEnemyPlayerTransform reads on the other side.
	/// </summary>
	public void SendPlayerTransform(Transform playerTransform)
	{
		System.Collections.Hashtable values = new System.Collections.Hashtable();
		values.Add("x", playerTransform.position.x);
		values.Add("y", playerTransform.position.y);
		values.Add("z", playerTransform.position.z);
		values.Add("rx", playerTransform.rotation.x);
		values.Add("ry", playerTransform.rotation.y);
		values.Add("rz", playerTransform.rotation.z);
		values.Add("rw", playerTransform.rotation.w);
		System.Collections.Hashtable json = new System.Collections.Hashtable();
		json.Add("0", values);

		BodyCharMoveRequest body = new BodyCharMoveRequest();
		body.buffVector = Encoding.UTF8.GetBytes(JSONPaser.Encoding(json));
		// Both sizes are byte counts of the UTF-8 payloads, not character counts.
		body.SizeOfVector = body.buffVector.Length;
		body.UserName = Encoding.UTF8.GetBytes(_userName);
		body.UNSize = body.UserName.Length;
		// UTC time in DateTime ticks, which are 100-nanosecond units.
		body.fTime = DateTime.UtcNow.Ticks;
		Send(CONSTANTS.REQ_CHAR_MOVE, body);
	}

	void Update()
	{
		// Every queued frame is handled each frame. The lock is held only for the dequeue, so the
		// receive thread can keep adding frames while one is handled.
		while (true)
		{
			Message message;
			lock (_receivedMessages)
			{
				if (_receivedMessages.Count == 0)
					break;
				message = _receivedMessages.Dequeue();
			}
			HandleMessage(message);
		}
	}

	void OnApplicationQuit()
	{
		Disconnect();
	}

	void OnDestroy()
	{
		Disconnect();
		if (_instance == this)
			_instance = null;
	}

	private void HandleMessage(Message message)
	{
		switch (message.Header.MSGTYPE)
		{
		case CONSTANTS.RESP_CONNECT:
			// The server's id is kept for all later headers, and then the lobby is told if one
			// exists.
			_msgID = ((BodyLoginResponse)message.Body).MSGID;
			NL.Log("SocketServerManager: logged in as " + _userName + " (" + _msgID + ")");
			if (RaidLobbyController.GetSharedInstance() != null)
				RaidLobbyController.GetSharedInstance().ServerConnectComplete();
			break;

		case CONSTANTS.RESP_PVP_MATCHING:
			BodyPvPResponse match = (BodyPvPResponse)message.Body;
			NL.Log("SocketServerManager: match " + match.MatchFlag);
			// A zero MatchFlag is only logged. Any other value hands the opponent's data to the
			// lobby and starts the game.
			if (match.MatchFlag != 0 && RaidLobbyController.GetSharedInstance() != null)
			{
				RaidLobbyController.GetSharedInstance().SetEnemyPlayerData(Encoding.UTF8.GetString(match.UserData));
				RaidLobbyController.GetSharedInstance().Playgame();
			}
			break;

		case CONSTANTS.RESP_MATCH_SUCCESS_FAIL:
			NL.Log("SocketServerManager: match result " + ((BodyMatchSuFaResponse)message.Body).Flag);
			break;

		case CONSTANTS.RESP_CHAR_MOVE:
			BodyCharMoveResponse move = (BodyCharMoveResponse)message.Body;
			// Moves are dropped unless a multiplayer game is on and a CharacterManager exists.
			if (GameInformationStorage.GetSharedInstance().GetIsMultiGame() && CharacterManager.GetSharedInstance() != null)
				CharacterManager.GetSharedInstance().SetEnemyPlayerTransform(Encoding.UTF8.GetString(move.buffVector));
			break;

		default:
			NL.Log("SocketServerManager: frame " + message.Header.MSGTYPE);
			break;
		}
	}

	private void Send(uint type, ISerializable body)
	{
		if (_stream == null)
		{
			NL.Log("SocketServerManager: not connected");
			return;
		}

		Message message = new Message();
		message.Header = new Header();
		message.Header.MSGID = _msgID;
		message.Header.MSGTYPE = type;
		message.Header.BODYLEN = (uint)body.GetSize();
		message.Body = body;

		try
		{
			// Writes are serialized under _sendLock, so one frame is written whole before another
			// starts.
			lock (_sendLock)
				MessageUtil.Send(_stream, message);
		}
		catch (Exception e)
		{
			NL.Log("SocketServerManager: send failed " + e.Message);
			// A failed write drops the connection, and later sends only log until ConnectServer
			// runs again.
			Close();
		}
	}

	private void ReceiveLoop(object state)
	{
		NetworkStream stream = (NetworkStream)state;
		try
		{
			while (true)
			{
				Message message = MessageUtil.Receive(stream);
				// A null frame ends reading quietly, as an exception does. Frames already queued
				// stay for Update.
				if (message == null)
					break;
				lock (_receivedMessages)
					_receivedMessages.Enqueue(message);
			}
		}
		catch (Exception e)
		{
			NL.Log("SocketServerManager: connection lost " + e.Message);
		}
	}

	private void Disconnect()
	{
		// A logout goes out only while a stream is open and a name is set. If that send fails, it
		// has already closed the connection before the Close below.
		if (_stream != null && _userName.Length > 0)
		{
			BodyLogoutRequest body = new BodyLogoutRequest();
			body.UserName = Encoding.UTF8.GetBytes(_userName);
			Send(CONSTANTS.REQ_LOGOUT, body);
		}
		Close();
	}

	private void Close()
	{
		if (_client != null)
			_client.Close();
		_client = null;
		_stream = null;
	}
}
