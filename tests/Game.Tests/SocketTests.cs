/*
 * Drives the PvP lobby's connect and match buttons through the scripted host, then checks what the
 * socket server received and what the game stored. LobbyWithServer starts the server and sets how
 * long it waits before giving a lone player a bot. It also subscribes a concurrent queue to every
 * frame the server receives, and it does this before the lobby scene loads. Until then steps
 * frames until a result produced on the socket thread shows up. One test plays alone against a
 * bot, one adds a second raw TCP client that queues first and receives the match and a relayed
 * move, and one runs with no server.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Packet;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The multiplayer client (SocketServerManager) with the PvP lobby, against the server stand-in.</summary>
	public class SocketTests : Fresh
	{
		/// <summary>Runs frames until the condition holds (the socket answers on another thread), at most 20 s.</summary>
		static bool Until(Func<bool> done)
		{
			// The timeout counts wall time, not game time, because the answer is produced on
			// another thread.
			Stopwatch clock = Stopwatch.StartNew();
			while (!done())
			{
				// Returns false instead of throwing, so the caller's Assert.True is what reports
				// the timeout.
				if (clock.Elapsed.TotalSeconds > 20) return false;
				// Each pass steps one frame so that main-thread handlers can apply what arrived,
				// then sleeps 5 ms to give the socket thread time.
				Host.Step();
				Thread.Sleep(5);
			}
			return true;
		}

		/// <summary>The server stand-in, recording each frame it receives, matching a lone player to a bot after botWait s; the lobby loaded.</summary>
		ConcurrentQueue<Message> LobbyWithServer(double botWait)
		{
			GameServer server = UseServer();
			// With 0, a lone player gets a bot at once; with 30, there is time for a second client
			// to be paired instead.
			server.Pvp.BotWaitSeconds = botWait;
			// The event fires on the server's thread while the test reads on its own thread, so
			// the queue must be concurrent.
			ConcurrentQueue<Message> frames = new ConcurrentQueue<Message>();
			// The handler is subscribed before the scene loads so that the login frame is not
			// missed.
			server.Pvp.FrameReceived += (name, message) => frames.Enqueue(message);
			Application.LoadLevel("RaidLobbyScene");
			Host.Wait(0.1f);
			return frames;
		}

		[Fact]
		public void TheLobbyLogsInAndAPvPSearchGetsAMatch()
		{
			ConcurrentQueue<Message> frames = LobbyWithServer(0);
			// Before connecting, clicking the PvP button only reports that it is inactive.
			Assert.StartsWith("inactive", Run("click RaidLobbyController/_pvpbutton"));

			Run("click RaidLobbyController/_connectbutton");
			// The PvP button appears only once the login has been answered, and the connect button
			// hides.
			Assert.True(Until(() => Host.Find("RaidLobbyController/_pvpbutton").activeSelf));
			Assert.False(Host.Find("RaidLobbyController/_connectbutton").activeSelf);
			// Exactly one frame, the login, has reached the server at this point.
			Message login = Assert.Single(frames);
			Assert.Equal(CONSTANTS.REQ_CONNECT, login.Header.MSGTYPE);
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Encoding.UTF8.GetString(((BodyLoginRequest)login.Body).UserName));

			Run("click RaidLobbyController/_pvpbutton");
			// The button hides as soon as it is clicked, before any match answer arrives.
			Assert.False(Host.Find("RaidLobbyController/_pvpbutton").activeSelf);
			Assert.True(Until(() => GameInformationStorage.GetSharedInstance().GetEnemyPlayerStatus() != null));

			// Alone, the player is matched to a bot with the player's own stats.
			GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
			EnemyPlayerStatus enemy = gis.GetEnemyPlayerStatus();
			CharacterInformation mine = gis.GetCharacterInformation(gis.GetCurrentCharacterType());
			// The bot copies the current character's type, attack, HP, first skill and angel
			// attack.
			Assert.Equal((int)gis.GetCurrentCharacterType(), enemy.characterType);
			Assert.Equal(mine.nAttack, enemy.nAttack);
			Assert.Equal(mine.nHP, enemy.nHp);
			Assert.Equal(gis.GetSkill(0), enemy.skill[0]);
			Assert.Equal(gis.GetAngelAtk(), enemy.angelatk);
			Assert.True(gis.GetIsMultiGame());
		}

		/// <summary>Another player's game, on a plain socket: sends one frame.</summary>
		static void Send(NetworkStream stream, uint type, ISerializable body)
		{
			// BODYLEN is taken from the body's own size so that the header matches the bytes that
			// follow it.
			MessageUtil.Send(stream, new Message { Header = new Header { MSGTYPE = type, BODYLEN = (uint)body.GetSize() }, Body = body });
		}

		[Fact]
		public void TwoPlayersAreMatchedAndAMoveReachesTheOther()
		{
			// The second player connects over loopback to the port after the colon in
			// SOCKET_SERVER; for example, "host:9000" gives 9000.
			ConcurrentQueue<Message> frames = LobbyWithServer(30);
			using TcpClient other = new TcpClient("127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("SOCKET_SERVER").Split(':')[1]));
			NetworkStream stream = other.GetStream();
			// A 5 s read timeout makes a missing answer fail Receive instead of hanging the test.
			stream.ReadTimeout = 5000;
			// The other client logs in and waits for RESP_CONNECT before it queues.
			Send(stream, CONSTANTS.REQ_CONNECT, new BodyLoginRequest { UserName = Encoding.UTF8.GetBytes("andra-player") });
			Assert.Equal(CONSTANTS.RESP_CONNECT, MessageUtil.Receive(stream).Header.MSGTYPE);
			string andra = "{\"0\":{\"SelectChracterType\":1,\"attack\":77,\"hp\":900,\"evation\":10,\"critical\":15,\"criticaldamage\":170,\"weapon\":3,\"weaponSkin\":2,"
				+ "\"skill0\":2,\"skill1\":1,\"skill2\":0,\"skill3\":1,\"skill4\":0,\"skill5\":0,\"angle\":4,\"angleatk\":35}}";
			// reqFlag 1 with this JSON puts the other player in the queue first, so the game's
			// search finds them waiting.
			Send(stream, CONSTANTS.REQ_PVP_MATCHING, new BodyPvPRequest { reqFlag = 1, UserData = Encoding.UTF8.GetBytes(andra) });

			Run("click RaidLobbyController/_connectbutton");
			Assert.True(Until(() => Host.Find("RaidLobbyController/_pvpbutton").activeSelf));
			Run("click RaidLobbyController/_pvpbutton");
			Assert.True(Until(() => GameInformationStorage.GetSharedInstance().GetEnemyPlayerStatus() != null));

			EnemyPlayerStatus enemy = GameInformationStorage.GetSharedInstance().GetEnemyPlayerStatus();
			// Character type 1 in the sent JSON reads back as ANDRA, "hp" becomes nHp, skill0 to
			// skill5 become the skill array, and "angle" becomes angel.
			Assert.Equal((int)CharacterType.ANDRA, enemy.characterType);
			Assert.Equal(900, enemy.nHp);
			Assert.Equal(new[] { 2, 1, 0, 1, 0, 0 }, enemy.skill);
			Assert.Equal(4, enemy.angel);
			// The other client then gets RESP_PVP_MATCHING carrying the game's own data (character
			// type 0), followed by RESP_MATCH_SUCCESS_FAIL, in that order.
			Message match = MessageUtil.Receive(stream);
			Assert.Equal(CONSTANTS.RESP_PVP_MATCHING, match.Header.MSGTYPE);
			Assert.Contains("\"SelectChracterType\":0", Encoding.UTF8.GetString(((BodyPvPResponse)match.Body).UserData));
			Assert.Equal(CONSTANTS.RESP_MATCH_SUCCESS_FAIL, MessageUtil.Receive(stream).Header.MSGTYPE);

			// A hero placed at (1.5, 0, -2) is sent as this player's move.
			GameObject hero = new GameObject("Hero");
			hero.transform.position = new Vector3(1.5f, 0f, -2f);
			SocketServerManager.GetSharedInstance().SendPlayerTransform(hero.transform);

			// The test waits until the server has recorded a move request with a move body before
			// it reads the relay.
			Assert.True(Until(() => frames.ToArray().Any(f => f.Header.MSGTYPE == CONSTANTS.REQ_CHAR_MOVE && f.Body is BodyCharMoveRequest)));
			Message moved = MessageUtil.Receive(stream);
			Assert.Equal(CONSTANTS.RESP_CHAR_MOVE, moved.Header.MSGTYPE);
			BodyCharMoveResponse body = (BodyCharMoveResponse)moved.Body;
			Hashtable values = (Hashtable)JSONPaser.Decoding(Encoding.UTF8.GetString(body.buffVector))["0"];
			Assert.Equal(1.5, Convert.ToDouble(values["x"]));
			Assert.Equal(-2.0, Convert.ToDouble(values["z"]));
			// The relayed move is tagged with the sender's device id.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Encoding.UTF8.GetString(body.UserName));
		}

		[Fact]
		public void WithNoServerTheLobbyStaysAtConnect()
		{
			// No server is started in this test.
			Application.LoadLevel("RaidLobbyScene");
			Host.Wait(0.1f);

			Run("click RaidLobbyController/_connectbutton");
			// 0.5 s is given for the connect attempt to fail.
			Host.Wait(0.5f);

			Assert.True(Host.Find("RaidLobbyController/_connectbutton").activeSelf);
			Assert.False(Host.Find("RaidLobbyController/_pvpbutton").activeSelf);
			// Calling PvPSearch directly while disconnected still leaves no enemy set.
			SocketServerManager.GetSharedInstance().PvPSearch("{}");
			Assert.Null(GameInformationStorage.GetSharedInstance().GetEnemyPlayerStatus());
		}
	}
}
