/*
 * Drives full table sessions through the Play harness and asserts on rendered screen text and
 * Photon player and room properties. The sessions cover a round against the bot, packing and
 * timeout, switching tables, and the info and sharing panels. Helpers pull chip counts out of
 * screen lines, so money checks compare numbers, not formatted strings.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TableTests
{
    /// <summary>
    /// Takes the first "moneyText:" value, with or without a rupee prefix, and drops the thousands
    /// commas, so "moneyText: 9,990" gives 9990. If nothing matches, the group is empty and
    /// int.Parse throws.
    /// </summary>
    static int Money(string line) => int.Parse(Regex.Match(line, @"moneyText: (?:₹ )?([\d,]+)").Groups[1].Value.Replace(",", ""));

    /// <summary>
    /// Picks the first screen line holding a bot avatar; First throws if no bot is seated.
    /// </summary>
    static string BotLine(Play play) => play.Screen.Split('\n').First(l => l.Contains("[bot avatar"));

    [Fact]
    public void RoundAgainstTheComputerFromBootToShowPaysTheWinnerLessCommission()
    {
        using var play = new Play();
        UnityEngine.Random.InitState(7);
        play.RegisterGuest("Ravi", Play.NewPhone());
        play.JoinFirstTable();
        play.Do("wait 10");
        play.Shows("winText: New Round will begin in 10 Seconds !");
        // The bot's balance is read before the boot is taken, so later checks can be made relative
        // to it.
        int botStart = Money(BotLine(play));

        play.Do("wait 14");
        play.Shows("Ravi: [seenCardsObj] | [dObj] | userNameTxt: Ravi | moneyText: 9,990");
        play.Shows("card 1 [back] | card 2 [back] | card 3 [back]");
        play.Shows("bootMoneyText: 10");
        play.Shows("blindImage [blind] | totalTableMoneyTxt: 20");
        Assert.Equal(botStart - 10, Money(BotLine(play)));

        play.Do("User_Panel.4.SeeCardsPhotonClick");
        // The pattern rejects any card whose bracketed state starts with 'b', so it counts only
        // face-up cards.
        Assert.Equal(4, Regex.Matches(play.Line("ThrowCard_Panel"), @"card \d \[[^\]b]+\]").Count);
        play.Do("ThrowCard_Panel.ThrowCard 0");
        Assert.Matches(@"Ravi: .*userStatusText: SEEN .*card 1 \[[^b]", play.Line("Ravi"));
        play.Shows("bootMoneyText: 20");
        play.Shows("blindImage [chaal]");
        play.Do("Table_Panel.PlusBootClick");
        // Seen stakes here only move between 20 and 40: doubling disables plus, and halving back
        // disables minus.
        play.Shows("bootMoneyText: 40 | plusButton (can't be clicked)");
        play.Do("Table_Panel.MinusBootClick");
        play.Shows("bootMoneyText: 20 | [plusButton] | minusButton (can't be clicked)");

        play.Do("Table_Panel.BlindClick");
        play.Shows("log: chal recorded");
        // After acting, the chaal button is hidden until the turn comes back.
        Assert.DoesNotContain("[chaalButton]", play.Screen);
        play.Do("wait 3");
        play.Shows("userStatusText: BLIND");
        play.Shows("totalTableMoneyTxt: 50");
        play.Do("Table_Panel.BlindClick", "wait 3");
        play.Shows("userStatusText: CHAAL");
        play.Shows("totalTableMoneyTxt: 90");
        play.Do("Table_Panel.ShowClick");
        play.Shows("log: show recorded");
        play.Shows("log: win recorded");
        play.Do("wait 2");
        // Either player may win, so later assertions branch on this flag.
        bool won = play.Screen.Contains("winText: Ravi has win the game !");
        Assert.True(won || Regex.IsMatch(play.Screen, @"winText: \w+ has win the game !"), play.Screen);
        // The pot reaches 110 once the show adds 20. Winner's share and commission, 99 and 11,
        // match the 10% commission shown in table info.
        play.Shows("amount: 99 | amount: 11");

        play.Do("wait 7");
        play.Shows("winText: New Round will begin in");
        // The player paid 10+20+20+20 = 70, leaving 9930, or 9930 + 99 = 10029 after a win.
        Assert.Equal(won ? 10029 : 9930, Money(play.Line("Ravi")));
        // The bot paid boot 10, blind 10 and chaal 20, so 40 in all, and gets 99 back if it won.
        Assert.Equal(won ? botStart - 40 : botStart - 40 + 99, Money(BotLine(play)));
    }

    [Fact]
    public void PackLosesTheRoundAndATimeoutStandsUpUntilSitHere()
    {
        using var play = new Play();
        play.RegisterGuest("Tara", Play.NewPhone());
        play.JoinFirstTable();
        play.Do("wait 24", "Table_Panel.PackPhotonClick");
        play.Shows("packed_TimeOUT_StatusText: Packed");
        // A 20 pot split after packing gives 18 to the winner and 2 as commission.
        play.Shows("has win the game ! | userTotalMoneyText: 9,990 | amount: 18 | amount: 2");

        play.Do("wait 40");
        play.Shows("Tara: [seatHereObj]");
        play.Shows("nowWatching_Panel:");
        // Holds only when TimeOut is the int 1; a missing or non-int value yields 0 and fails.
        Assert.Equal(2, PhotonNetwork.player.CustomProperties["TimeOut"] is int t ? t + 1 : 0);
        play.Do("wait 10");
        Assert.DoesNotContain("New Round will begin", play.Screen);

        play.Server.Dispose();
        play.Do("NowWatching_Panel.CloseClick", "User_Panel.4.SeatCheckMoneyClick", "wait 1");
        // With the server gone, the seat click never reaches the balance check and the player
        // stays standing.
        Assert.DoesNotContain("Checking your current balance", play.Screen);
        play.Shows("Tara: [seatHereObj]");
        // Restarting on the same port lets the next seat click succeed; reseating resets TimeOut
        // to 0.
        play.StartServer(play.Server.Port);
        play.Do("User_Panel.4.SeatCheckMoneyClick", "wait 1");
        Assert.Contains("userNameTxt: Tara", play.Line("Tara"));
        play.Shows("winText: New Round will begin in");
        Assert.Equal(0, PhotonNetwork.player.CustomProperties["TimeOut"]);
        play.Do("wait 14");
        play.Shows("totalTableMoneyTxt: 20");
    }

    [Fact]
    public void SwitchTableJoinsAnotherTableOfTheBootAndExitShowsTheSessionSummary()
    {
        using var play = new Play();
        play.RegisterGuest("Nina", Play.NewPhone());
        play.JoinFirstTable();
        var first = PhotonNetwork.room.Name;
        play.Do("Table_Panel.BackClick", "BackTable_Panel.SwitchTableClick", "wait 3");
        play.Shows("== Table ==");
        play.Shows("Nina: userNameTxt: Nina | moneyText: 10,000");
        Assert.NotEqual(first, PhotonNetwork.room.Name);
        // The new room must keep the boot of 10 from the first table.
        Assert.Equal(10, PhotonNetwork.room.CustomProperties["TableBoot"]);

        play.Do("wait 24", "Table_Panel.PackPhotonClick", "Table_Panel.BackClick", "BackTable_Panel.ExitClick", "wait 3");
        play.Shows("== Login ==");
        play.Shows("userCashText: ₹ 9,990");
        // The session loss is the single boot of 10 given up by packing.
        play.Shows("win_Losstext: YOU HAVE LOST ₹10 CHIPS IN LAST SESSION !");
    }

    [Fact]
    public void TableInfoSettingsGameInfoPlayerDetailsScreenshotAndInvite()
    {
        using var play = new Play();
        play.RegisterGuest("Ria", Play.NewPhone());
        play.JoinFirstTable();
        play.Do("Table_Panel.TableInfoClick");
        play.Shows("bootValueText: ₹ 10 | maxBlindText: 4 | chaalLimitText: ₹ 1,280 | potLimitText: ₹ 10,240 | commissionText: Winner has to pay 10% Commision !");
        play.Do("TableInfo_Panel.CloseClick", "Table_Panel.SettingClick");
        play.Shows("disableAllOnOff [switch on]");
        play.Do("Setting_Panel.VibrateClick");
        play.Shows("vibrateOnOff [switch off]");
        play.Do("Setting_Panel.CloseClick", "Table_Panel.GameInfoClick");
        play.Shows("gameInfo_Panel:");
        play.Do("GameInfo_Panel.CloseClick", "User_Panel.4.UserProfileClick");
        play.Shows("userNameText: Ria | handsWonText: Hands Won : 0/0 | lostMoneyText: LOSS : ₹ 0 | totalMoneyText: ₹ 10,000");
        play.Do("UserDetails_Panel.CloseClick", "Table_Panel.CameraClick", "wait 1.5");
        play.Shows("screenshot [");
        play.Do("ScreenShot_Panel.ShareClick");
        play.Shows("Come and Play with Me !\nhttps://play.google.com/store/apps/details?id=com.example.cardgame");
        play.Do("ScreenShot_Panel.CloseClick", "Table_Panel.InviteFriendsClick");
        play.Shows("Invite Room Name : 1");
    }
}
