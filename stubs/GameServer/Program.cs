// Stands in for the game's server as a program: `dotnet run --project stubs/GameServer [port]` (8000 when none).
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			int port = new Server().Start(args.Length > 0 ? int.Parse(args[0]) : 8000);
			Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
