// Stands in for the game's server: starts the stand-in on 127.0.0.1.
// Settings: GAME_SERVER_PORT (default 10001), GAME_SERVER_DATA (the players' folder, default ./gameserver-data).
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn {

	public static class Program {

		public static void Main(string[] args) {
			string portSetting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			string dataSetting = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			int port = string.IsNullOrEmpty(portSetting) ? 10001 : int.Parse(portSetting);
			string folder = string.IsNullOrEmpty(dataSetting) ? Path.Combine(Directory.GetCurrentDirectory(), "gameserver-data") : dataSetting;

			// The game's rules, which its classes read through GVar.Instance, from its built-in tables.
			GVar.Instance.LoadCsvAndForceInit();
			GameServer server = new GameServer(port, folder);
			server.Start();
			Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port + ", players in " + folder);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
