using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using WebServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A player at the start: the web service stand-in, the game booted on a fresh data folder, typed lines.</summary>
public sealed class Play : IDisposable
{
    public GameServer Server;
    public readonly List<string> ServerOutput = new List<string>();
    public string Screen = string.Empty;
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid().ToString("N"));
    static readonly Random random = new Random();
    readonly int startingBalance;

    public Play(int startingBalance = 10000)
    {
        this.startingBalance = startingBalance;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        StartServer(port);
        StandIn.Settings.DataFolder = Folder;
        StandIn.Settings.Offline = false;
        StandIn.Settings.GalleryPick = null;
        StandIn.Settings.GoogleAccount = null;
        Host.Boot();
        Do("wait 0.5");
    }

    /// <summary>The web service stand-in started on the port, after a test stopped it with Server.Dispose.</summary>
    public void StartServer(int port)
    {
        Server = new GameServer(port, startingBalance, 10, Folder) { Output = line => { lock (ServerOutput) ServerOutput.Add(line); } };
        Server.Start();
        StandIn.Settings.Server = "http://127.0.0.1:" + port;
    }

    /// <summary>The game and its web service stand-in started again on the same data folder, as a player reopening it.</summary>
    public void Restart()
    {
        Server.Dispose();
        StartServer(Server.Port);
        Host.Boot();
        Do("wait 0.5");
    }

    public string Do(string line)
    {
        Screen = Host.Execute(line);
        Assert.False(Screen.Contains("log: Exception"), Screen);
        return Screen;
    }

    public string Do(params string[] lines)
    {
        foreach (var line in lines) Do(line);
        return Screen;
    }

    /// <summary>Asserts that the screen shows the text, printing the whole screen when it doesn't.</summary>
    public void Shows(string text) => Assert.True(Screen.Contains(text), "missing \"" + text + "\" on\n" + Screen);

    public string LastOtp(string phone)
    {
        lock (ServerOutput) return ServerOutput.Select(l => Regex.Match(l, @"\[SMS to " + phone + @"\] Your OTP is (\d+)")).Last(m => m.Success).Groups[1].Value;
    }

    public static string NewPhone() => "9" + random.Next(100000000, 999999999);

    /// <summary>Registers a guest from the login screen and waits until the lobby shows the balance.</summary>
    public string RegisterGuest(string name, string phone)
    {
        Do("Login_Panel.Guest_Login", "Guest_Login_Panel.RegisterClick", "type Guest_Login_Panel.guestInputName " + name,
            "type Guest_Login_Panel.guestInputNumber " + phone, "Guest_Login_Panel.SubmitClick");
        return Do("type Guest_Login_Panel.paytmInputNumber " + LastOtp(phone), "Guest_Login_Panel.Register_VerifyOTPClick", "wait 1");
    }

    /// <summary>From the lobby, opens the tables and joins the first, waiting until the Table scene is up.</summary>
    public string JoinFirstTable() => Do("Table_Selection_Panel.PlayTableClick", "wait 1", "Select_Table_Panel.JoinTableClick", "wait 2");

    /// <summary>A line of the screen: the first that starts with the panel's or seat's name.</summary>
    public string Line(string name) => Screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + ":")) ?? string.Empty;

    public void Dispose()
    {
        Server.Dispose();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

/// <summary>Another player of the room, as a test stands for it through the Photon stand-in.</summary>
public static class Others
{
    static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

    /// <summary>An account on the web service holding the amount, seated as a player joining the room.</summary>
    public static PhotonPlayer Join(string name, int amount = 5000)
    {
        var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { ["amount"] = amount.ToString() });
        var answer = client.PostAsync(StandIn.Settings.Server + "/wservice/v0.1/register_bot.php", form).Result.Content.ReadAsStringAsync().Result;
        var id = Regex.Match(answer, "\"user_id\":\"(\\d+)\"").Groups[1].Value;
        return PhotonServer.AddPlayer(name, "photon-" + name, new ExitGames.Client.Photon.Hashtable
        {
            { "userLoginId", id }, { "StandUp", 0 }, { "TimeOut", 0 }, { "WinlostMoney", 0 }, { "fbID", string.Empty }, { "profileURL", string.Empty },
        });
    }

    public static void Ready(PhotonPlayer player) =>
        PhotonServer.RaiseEventAs(player, 7, new object[] { player.UserId, User_Panel.statusClicked.IsReady }, ReceiverGroup.All);

    /// <summary>The content of the last event with that code that this client sent to the others.</summary>
    public static object[] Sent(byte code) => (object[])PhotonServer.SentToOthers.Last(e => e.code == code).content;
}

public static class Deal
{
    /// <summary>A registered guest, master of a public table, with the others seated and ready, after the deal.</summary>
    public static PhotonPlayer[] Table(Play play, params string[] names)
    {
        play.RegisterGuest("Host", Play.NewPhone());
        play.JoinFirstTable();
        var others = names.Select(n => Others.Join(n)).ToArray();
        play.Do("wait 11");
        foreach (var other in others) Others.Ready(other);
        play.Do("wait 6");
        return others;
    }

    /// <summary>Gives a player of the round its cards (numbers of CardManager.cardTextures), as the deal would.</summary>
    public static void Cards(int index, params int[] cards) => UnityEngine.Engine.OnLoop(() =>
    {
        var user = CardManager.instance.currentUsers[index];
        user.userCardNo = cards.ToList();
        user.userPoints.Clear();
        foreach (var card in cards) CardManager.instance.checkNumber_Points(card, index);
    });
}
