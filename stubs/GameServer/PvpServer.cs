// Stand-in for the game's PvP socket server: frames of the game's Packet classes (MessageUtil) on a loopback
// port. REQ_CONNECT is answered with RESP_CONNECT and the player's id; REQ_PVP_MATCHING pairs two searching
// players, each getting RESP_PVP_MATCHING with the other's data and RESP_MATCH_SUCCESS_FAIL (a player left alone
// for BotWaitSeconds is matched to a bot that mirrors the player's data); REQ_CHAR_MOVE goes on to the opponent
// as RESP_CHAR_MOVE; REQ_LOGOUT ends the connection.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Packet;

public class PvpServer
{
	class Player
	{
		public uint Id;
		public string Name = string.Empty;
		public TcpClient Client;
		public NetworkStream Stream;
		public byte[] SearchData;
		public Player Opponent;
		public readonly object SendLock = new object();
	}

	TcpListener _listener;
	CancellationTokenSource _stop;
	readonly object _lock = new object();
	readonly List<Player> _players = new List<Player>();
	Player _waiting;
	uint _nextId;

	public int Port { get; private set; }
	/// <summary>How long a lone searching player waits before being matched to a bot.</summary>
	public double BotWaitSeconds { get; set; } = 3.0;
	/// <summary>Raised with the player's name and each frame the server receives.</summary>
	public event Action<string, Message> FrameReceived;

	public void Start(int port)
	{
		_stop = new CancellationTokenSource();
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
		Task.Run(() => AcceptLoop(_stop.Token));
	}

	public void Stop()
	{
		if (_stop == null) return;
		_stop.Cancel();
		_listener.Stop();
		lock (_lock)
		{
			foreach (Player p in _players) p.Client.Close();
			_players.Clear();
			_waiting = null;
		}
		_stop = null;
	}

	async Task AcceptLoop(CancellationToken token)
	{
		while (!token.IsCancellationRequested)
		{
			TcpClient client;
			try { client = await _listener.AcceptTcpClientAsync(token); }
			catch (Exception) { return; }
			Player player = new Player { Client = client, Stream = client.GetStream() };
			lock (_lock) { player.Id = ++_nextId; _players.Add(player); }
			new Thread(() => Serve(player)) { IsBackground = true }.Start();
		}
	}

	void Serve(Player player)
	{
		try
		{
			while (true)
			{
				Message message = MessageUtil.Receive(player.Stream);
				if (message == null) break;
				FrameReceived?.Invoke(player.Name, message);
				if (!Handle(player, message)) break;
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("[pvp] " + e.Message);
		}
		lock (_lock)
		{
			_players.Remove(player);
			if (_waiting == player) _waiting = null;
			if (player.Opponent != null) player.Opponent.Opponent = null;
		}
		player.Client.Close();
	}

	bool Handle(Player player, Message message)
	{
		switch (message.Header.MSGTYPE)
		{
			case CONSTANTS.REQ_CONNECT:
				player.Name = Encoding.UTF8.GetString(((BodyLoginRequest)message.Body).UserName);
				Send(player, CONSTANTS.RESP_CONNECT, new BodyLoginResponse { MSGID = player.Id });
				return true;

			case CONSTANTS.REQ_PVP_MATCHING:
				Search(player, ((BodyPvPRequest)message.Body).UserData);
				return true;

			case CONSTANTS.REQ_CHAR_MOVE:
				Player opponent;
				lock (_lock) opponent = player.Opponent;
				if (opponent != null)
					Send(opponent, CONSTANTS.RESP_CHAR_MOVE, new BodyCharMoveResponse(message.Body.GetBytes()));
				return true;

			case CONSTANTS.REQ_LOGOUT:
				return false;

			default:
				return true;
		}
	}

	void Search(Player player, byte[] data)
	{
		Player opponent = null;
		lock (_lock)
		{
			player.SearchData = data;
			if (_waiting != null && _waiting != player)
			{
				opponent = _waiting;
				_waiting = null;
				player.Opponent = opponent;
				opponent.Opponent = player;
			}
			else
			{
				_waiting = player;
			}
		}

		if (opponent != null)
		{
			Matched(player, opponent.SearchData);
			Matched(opponent, data);
			return;
		}

		Task.Delay(TimeSpan.FromSeconds(BotWaitSeconds)).ContinueWith(_ =>
		{
			lock (_lock)
			{
				if (_waiting != player) return;
				_waiting = null;
			}
			Matched(player, data);
		});
	}

	void Matched(Player player, byte[] opponentData)
	{
		Send(player, CONSTANTS.RESP_PVP_MATCHING, new BodyPvPResponse { MatchFlag = 1, UserData = opponentData ?? new byte[0] });
		Send(player, CONSTANTS.RESP_MATCH_SUCCESS_FAIL, new BodyMatchSuFaResponse { Flag = 1 });
	}

	static void Send(Player player, uint type, ISerializable body)
	{
		Message message = new Message
		{
			Header = new Header { MSGID = player.Id, MSGTYPE = type, BODYLEN = (uint)body.GetSize() },
			Body = body,
		};
		try
		{
			lock (player.SendLock) MessageUtil.Send(player.Stream, message);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("[pvp] send: " + e.Message);
		}
	}
}
