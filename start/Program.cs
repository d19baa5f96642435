// Starts the game: the game's web service stand-in on this machine (its output shows the OTPs),
// then the Login scene; each typed line is a tap, answered with the screen as text.
using System;
using UnityEngine;
using WebServer;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = int.TryParse(Environment.GetEnvironmentVariable("CARDGAME_SERVER_PORT"), out var p) ? p : 8089;
        int balance = int.TryParse(Environment.GetEnvironmentVariable("CARDGAME_START_BALANCE"), out var b) ? b : 10000;
        int commission = int.TryParse(Environment.GetEnvironmentVariable("CARDGAME_COMMISSION"), out var c) ? c : 10;
        using var server = new GameServer(port, balance, commission, StandIn.Settings.DataFolder);
        server.Start();
        StandIn.Settings.Server = "http://127.0.0.1:" + port;
        Host.Boot();
        Console.WriteLine(Host.Help);
        Console.Write(Host.Execute("wait 0.5"));
        while (!Host.Quit)
        {
            Console.Write("> ");
            var line = Console.ReadLine();
            if (line == null) break;
            Console.Write(Host.Execute(line));
        }
    }
}
