// Stand-in for the game's servers, started on its own: dotnet run --project stubs/GameServer -- PORT [SOCKET_PORT]
// The web server listens on 127.0.0.1:PORT, the PvP socket server on SOCKET_PORT (by default the port the
// game's SocketServerManager connects to). Runs until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 8080;
		if (args.Length > 0 && !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: GameServer PORT [SOCKET_PORT]");
			return 2;
		}
		int socketPort = SocketServerManager.DEFAULT_PORT;
		if (args.Length > 1 && !int.TryParse(args[1], out socketPort))
		{
			Console.Error.WriteLine("usage: GameServer PORT [SOCKET_PORT]");
			return 2;
		}

		GameServer server = new GameServer();
		server.Start(port, socketPort);
		Console.WriteLine("listening on " + server.Port);
		Console.Out.Flush();

		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
		using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
		stop.WaitOne();
		server.Stop();
		return 0;
	}
}
