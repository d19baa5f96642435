/*
 * Multiplayer table tests that play a local client against simulated opponents. Others.Join adds a
 * remote player, PhotonServer.RaiseEventAs raises an event as that player, and Others.Sent(code)
 * reads the content the local client sent with that event code. The room property
 * SeatingArrangement is a comma list of UserIds with one slot per chair and empty slots for free
 * chairs, and the tests compare it directly after each join and leave. The waits let the game loop
 * deliver events and run countdowns, so the steps must stay in the order shown.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PhotonTableTests
{
    [Fact]
    public void TwoPlayersPlayARoundThroughTheEvents()
    {
        using var play = new Play();
        play.RegisterGuest("Host", Play.NewPhone());
        play.JoinFirstTable();
        var sara = Others.Join("Sara");
        play.Do("wait 1");
        play.Shows("Sara: userNameTxt: Sara | moneyText: ₹ 5,000");
        play.Shows("winText: New Round will begin in 10 Seconds !");
        // With a second player seated, the 10 second round countdown starts, and the code-6 event
        // carries that 10.
        Assert.Equal(10f, Others.Sent(6)[0]);
        // Seats fill in join order, so the host comes first and Sara second.
        Assert.StartsWith(PhotonNetwork.player.UserId + "," + sara.UserId, (string)PhotonNetwork.room.CustomProperties["SeatingArrangement"]);

        play.Do("wait 11");
        // Once the countdown ends, exactly one code-7 event is sent, and it carries the host's
        // UserId.
        Assert.Equal(PhotonNetwork.player.UserId, PhotonServer.SentToOthers.Where(e => e.code == 7).Select(e => ((object[])e.content)[0]).Single());
        var deck = new List<int> { 2, 3, 4, 5, 6, 7, 8, 9 };
        // The deck is swapped on the game loop before Sara is ready, so the deal draws from these
        // 8 known cards.
        UnityEngine.Engine.OnLoop(() => CardManager.instance.cardNo = new List<int>(deck));
        Others.Ready(sara);
        play.Do("wait 6");
        var dealt = Others.Sent(0);
        Assert.Equal(2, dealt.Length);
        // Two players with four cards each use all 8 cards, so the sorted union of both hands must
        // equal the deck. The hands are sorted because the order of dealing is not fixed.
        Assert.All(dealt, cards => Assert.Equal(4, ((int[])cards).Length));
        Assert.Equal(deck, dealt.SelectMany(cards => (int[])cards).OrderBy(card => card));
        Assert.Equal(0, Others.Sent(9)[0]);
        play.Shows("[chaalButton]");
        // Two human players leave no seat to fill with a bot.
        Assert.DoesNotContain("bot avatar", play.Screen);

        play.Do("Table_Panel.BlindClick");
        // The first element matches the seat used for the sender (0 for the host, 1 for Sara). The
        // 10s are the table's boot.
        Assert.Equal(new object[] { 0, 10, 10, 0 }, Others.Sent(PlayerCore.blindEvent));
        Assert.DoesNotContain("[chaalButton]", play.Screen);
        PhotonServer.RaiseEventAs(sara, PlayerCore.blindEvent, new object[] { 1, 10, 10, 0 });
        play.Do("wait 1.2");
        play.Shows("userStatusText: BLIND");
        // Pot = two boots of 10 plus two blinds of 10 = 40.
        play.Shows("totalTableMoneyTxt: 40");
        play.Shows("[chaalButton]");

        play.Do("Table_Panel.ShowClick", "ThrowCard_Panel.ThrowCard 3");
        Assert.Equal(new object[] { 0, 3, 0 }, Others.Sent(5));
        PhotonServer.RaiseEventAs(sara, 5, new object[] { 1, 0, 0 });
        play.Do("Table_Panel.ShowClick");
        // A show costs 20, which takes the pot to 60.
        Assert.Equal(20, Others.Sent(PlayerCore.showEvent)[1]);
        play.Do("wait 2");
        Assert.Matches(@"winText: (Host|Sara) has win the game !", play.Screen);
        // The 60 pot is split into 54 for the winner and 6.
        play.Shows("amount: 54 | amount: 6");
        bool hostWon = play.Screen.Contains("winText: Host has win the game !");
        play.Do("wait 7");
        // Host: 10,000 − 10 boot − 10 blind − 20 show = 9,960, plus 54 on a win = 10,014. Sara's
        // display stays at 5,000 unless she wins, which gives 5,000 + 54.
        play.Shows("userNameTxt: Host | moneyText: " + (hostWon ? "10,014" : "9,960"));
        play.Shows("userNameTxt: Sara | moneyText: ₹ " + (hostWon ? "5,000" : "5,054"));
    }
}

public class SeatingTests
{
    [Fact]
    public void JoiningAndLeavingPlayersKeepTheSeatingOfTheOthers()
    {
        using var play = new Play();
        play.RegisterGuest("Host", Play.NewPhone());
        play.Do("Table_Selection_Panel.PlayTableClick", "wait 1", "Select_Table_Panel.JoinTableClick", "wait 0.5");
        var host = PhotonNetwork.player.UserId;
        // The seating is forced to five chairs with the host in chair 1, so joins and leaves can
        // be checked chair by chair.
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "SeatingArrangement", "," + host + ",,," } });
        play.Do("wait 2");
        var sara = Others.Join("Sara");
        play.Do("wait 0.5");
        // Sara takes the first free chair, chair 0, and the host keeps chair 1.
        Assert.Equal("photon-Sara," + host + ",,,", PhotonNetwork.room.CustomProperties["SeatingArrangement"]);
        var tom = Others.Join("Tom");
        play.Do("wait 0.5");
        // Tom takes the next free chair, chair 2.
        Assert.Equal("photon-Sara," + host + ",photon-Tom,,", PhotonNetwork.room.CustomProperties["SeatingArrangement"]);
        Assert.Contains("userNameTxt: Sara", play.Line("Sara"));
        Assert.Contains("userNameTxt: Tom", play.Line("Tom"));

        PhotonServer.RemovePlayer(sara);
        play.Do("wait 0.5");
        // Removing Sara empties only chair 0. Her seat shows waitOtherPlayer, and the host and Tom
        // keep their chairs.
        Assert.Equal("," + host + ",photon-Tom,,", PhotonNetwork.room.CustomProperties["SeatingArrangement"]);
        Assert.DoesNotContain("userNameTxt: Sara", play.Screen);
        Assert.Contains("[waitOtherPlayer]", play.Line("Sara"));
        Others.Join("Uma");
        play.Do("wait 0.5");
        // Uma fills the chair that Sara freed.
        Assert.Equal("photon-Uma," + host + ",photon-Tom,,", PhotonNetwork.room.CustomProperties["SeatingArrangement"]);
        Assert.Contains("userNameTxt: Uma", play.Line("Uma"));
    }

    [Fact]
    public void APlayerLeavingAfterAnotherTookAFreedChairLeavesTheRound()
    {
        using var play = new Play();
        // Sara leaves, Ann takes the freed chair, and then Tom leaves. Tom must still be dropped
        // from the round's currentUsers.
        var others = Deal.Table(play, "Sara", "Tom");
        PhotonServer.RemovePlayer(others[0]);
        play.Do("wait 0.5");
        Others.Join("Ann");
        play.Do("wait 0.5");
        PhotonServer.RemovePlayer(others[1]);
        play.Do("wait 0.5");
        Assert.DoesNotContain(CardManager.instance.currentUsers, user => user.userId == others[1].UserId);
    }
}

public class StandingTests
{
    [Fact]
    public void OtherPlayersStandUpAndSitAgainAndAStandingPlayerIsSeatedStandingOnEntry()
    {
        using var play = new Play();
        play.RegisterGuest("Host", Play.NewPhone());
        // A private table is used so that the host can leave and come back by the name 1001.
        play.Do("Table_Selection_Panel.PrivateTableClick", "PrivateTable_Panel.CreateTableClick", "wait 2");
        var tom = Others.Join("Tom");
        play.Do("wait 0.5");
        Assert.Contains("userNameTxt: Tom", play.Line("Tom"));
        play.Shows("winText: New Round will begin in");

        // StandUp 1 empties Tom's seat to waitOtherPlayer, and StandUp 2 seats him again.
        tom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "StandUp", 1 } });
        play.Do("wait 0.5");
        Assert.Contains("[waitOtherPlayer]", play.Line("Tom"));
        Assert.DoesNotContain("userNameTxt: Tom", play.Screen);
        tom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "StandUp", 2 } });
        play.Do("wait 0.5");
        Assert.Contains("userNameTxt: Tom", play.Line("Tom"));

        // Tom is left standing while the host leaves and rejoins. The host is then no longer
        // master client, Tom's seat shows seatHereObj and no round countdown starts.
        tom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "StandUp", 1 } });
        play.Do("Table_Panel.BackClick", "BackTable_Panel.ExitClick", "wait 2");
        play.Do("Table_Selection_Panel.PrivateTableClick", "PrivateTable_Panel.JoinTableClick", "type Join_Table_Panel.enterRoomName 1001", "Join_Table_Panel.JoinRoomClick", "wait 2");
        play.Shows("== Table ==");
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Contains("[seatHereObj]", play.Line("Tom"));
        Assert.DoesNotContain("New Round will begin", play.Screen);
    }
}
