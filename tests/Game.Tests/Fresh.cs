using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A clean host for each test: no objects, time at zero, the same random draws, empty saved settings, no server.</summary>
	public abstract class Fresh : IDisposable
	{
		GameServer _server;

		protected Fresh()
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json"));
			Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
			Environment.SetEnvironmentVariable("SOCKET_SERVER", "127.0.0.1:9");
			Host.Reset();
			UnityEngine.Random.InitState(1);
			PlayerPrefs.DeleteAll();
			Start.SceneTable.Register();
		}

		/// <summary>Starts the server stand-in on free ports and points the game at it.</summary>
		protected GameServer UseServer()
		{
			_server = new GameServer();
			_server.Start(0, 0);
			Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + _server.Port);
			Environment.SetEnvironmentVariable("SOCKET_SERVER", "127.0.0.1:" + _server.SocketPort);
			return _server;
		}

		/// <summary>Runs the start's commands, one a line, and gives what they printed.</summary>
		protected static string Run(params string[] commands)
		{
			StringWriter output = new StringWriter();
			foreach (string line in commands) Start.Program.Run(line, output);
			return output.ToString();
		}

		/// <summary>From the logo to the menu: a guest when no server answers (the failure popup is confirmed), else signed in.</summary>
		protected static void ToMenu(bool online)
		{
			// A player who has started once before: no prologue.
			DefineManager.Instance().SetDefine(DefineType.GuestMode, "true");
			Application.LoadLevel("0.SceneLogo");
			Run("wait 7");
			if (!online) Run("click TitleSceneManager/Popup/Button (yes)");
			Run("wait 8");
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
		}

		public virtual void Dispose()
		{
			Host.Reset();
			_server?.Stop();
		}
	}
}
