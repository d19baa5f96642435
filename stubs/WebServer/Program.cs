// Starts the web service stand-in on its own: dotnet run --project stubs/WebServer [port] [starting balance] [commission];
// its accounts are kept in webservice.json in the CARDGAME_DATA folder (default gamedata).
using System;
using System.Threading;

namespace WebServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int Arg(int i, string env, int fallback) =>
                args.Length > i ? int.Parse(args[i]) : int.TryParse(Environment.GetEnvironmentVariable(env), out var v) ? v : fallback;
            using var server = new GameServer(Arg(0, "CARDGAME_SERVER_PORT", 8089), Arg(1, "CARDGAME_START_BALANCE", 10000), Arg(2, "CARDGAME_COMMISSION", 10),
                Environment.GetEnvironmentVariable("CARDGAME_DATA") ?? "gamedata");
            server.Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
