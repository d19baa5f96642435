/*
 * Card-rule tests that deal a table, replace the hands with Deal.Cards(seat, cards...), and
 * trigger a show or a side show to check the winner and each player's money. NextRound waits out
 * the pause after a round, readies every opponent and waits for the deal. Show runs
 * CardManager.ShowTable on the game loop and waits for the result. Hands must be replaced after
 * the deal and before the show, so the helper calls and the Deal.Cards calls have to stay in that
 * order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void PointsCountCardsToNineCourtsAsZeroJokersAsNineAndKeepOneDigit()
    {
        using var play = new Play();
        play.RegisterGuest("Host", Play.NewPhone());
        play.JoinFirstTable();
        // Sets the point list on a seat's panel and returns what CalculatePoints makes of it. The
        // four asserts give the expected result for each list.
        int Points(int seat, params int[] points)
        {
            var user = CardManager.instance.user_Panels[seat];
            user.userPoints = points.ToList();
            return user.CalculatePoints();
        }
        Assert.Equal(8, Points(0, 9, 9, 8));
        Assert.Equal(1, Points(1, 1, 12, 15));
        Assert.Equal(0, Points(2, 13, 11, 10));
        Assert.Equal(9, Points(3, 15, 15, 15));
    }

    static void NextRound(Play play, params PhotonPlayer[] others)
    {
        // Eighteen seconds covers the pause after a round. Readying every opponent then lets the
        // next deal happen within 6 seconds.
        play.Do("wait 18");
        foreach (var other in others) Others.Ready(other);
        play.Do("wait 6");
    }

    static void Show(Play play)
    {
        // ShowTable is queued on the game loop rather than called directly, and the 2 second wait
        // lets the result appear.
        Engine.OnLoop(CardManager.instance.ShowTable);
        play.Do("wait 2");
    }

    [Fact]
    public void ShowGoesToHigherPointsThenHigherCardThenAgainstTheCallerAndAFullDrawSplitsThePotLessCommission()
    {
        using var play = new Play();
        var sara = Deal.Table(play, "Sara")[0];
        Deal.Cards(0, 9, 22, 47);
        Deal.Cards(1, 1, 15, 29);
        Show(play);
        play.Shows("winText: Host has win the game !");
        // The winner is credited 18 and 2 is held back.
        play.Shows("amount: 18 | amount: 2");

        NextRound(play, sara);
        Assert.Contains("moneyText: 9,998", play.Line("Host"));
        Deal.Cards(0, 1, 5, 13);
        Deal.Cards(1, 19, 23, 25);
        Show(play);
        play.Shows("winText: Host has win the game !");

        NextRound(play, sara);
        Deal.Cards(0, 2, 3, 4);
        Deal.Cards(1, 15, 16, 17);
        // The host is marked as the one who asked for the show, so with these even hands the
        // result goes against the host.
        CardManager.instance.currentUsers[0].isShowClicked = true;
        Show(play);
        play.Shows("winText: Sara has win the game !");

        NextRound(play, sara);
        Assert.Contains("moneyText: 9,996", play.Line("Host"));
        Deal.Cards(0, 28, 29, 30);
        Deal.Cards(1, 41, 42, 43);
        Show(play);
        // A draw splits the pot, and the balances are checked once the 8 second result pause has
        // passed.
        play.Shows("winText: Game is Draw");
        play.Do("wait 8");
        Assert.Contains("moneyText: 10,005", play.Line("Host"));
        Assert.Contains("moneyText: ₹ 5,027", play.Line("Sara"));
    }

    [Fact]
    public void SideShowPacksTheLowerHandAndTheTurnSkipsPackedAndTimedOutPlayers()
    {
        using var play = new Play();
        var others = Deal.Table(play, "Sara", "Tom");
        Deal.Cards(0, 9, 22, 47, 13);
        Deal.Cards(2, 1, 15, 29, 52);
        // Tom asks the host for a side show. The host then sees the cards and throws one, which
        // brings up the side-show prompt.
        PhotonServer.RaiseEventAs(others[1], 5, new object[] { 2, 3, 0 });
        play.Do("User_Panel.4.SeeCardsPhotonClick", "ThrowCard_Panel.ThrowCard 3");
        play.Shows("showImage [side show]");
        play.Do("Table_Panel.ShowClick");
        // Accepting the side show with Tom in chair 2 packs Tom, whose hand is lower.
        Assert.Equal(new object[] { 2, 0 }, Others.Sent(8));
        Assert.Equal(0, Others.Sent(PlayerCore.sideShowEvent)[0]);
        play.Shows("packed_TimeOUT_StatusText: Packed");
        Assert.Contains("packed_TimeOUT_StatusText: Packed", play.Line("Tom"));
        // The turn moves on to Sara, and only her timer runs.
        Assert.Contains("timerFillAmount", play.Line("Sara"));
        Assert.DoesNotContain("timerFillAmount", play.Line("Host"));

        PhotonServer.RaiseEventAs(others[0], PlayerCore.blindEvent, new object[] { 1, 10, 10, 0 });
        play.Do("wait 0.5");
        play.Shows("[chaalButton]");
        // After Sara's blind the turn passes over the packed Tom and returns to the host.
        Assert.DoesNotContain("timerFillAmount", play.Line("Tom"));

        play.Do("Table_Panel.BlindClick", "wait 10.5");
        // Sara lets her timer run out after the host's blind, and the host is then the only player
        // left, so the host wins.
        Assert.Contains("packed_TimeOUT_StatusText: TimeOut", play.Line("Sara"));
        play.Shows("winText: Host has win the game !");
    }

    [Fact]
    public void AnEvenSideShowPacksTheCallerAndTheRoundGoesOnAndThreeTiedHandsGoToTheHighestCard()
    {
        using var play = new Play();
        var others = Deal.Table(play, "Sara", "Tom");
        Deal.Cards(0, 9, 22, 47, 13);
        Deal.Cards(1, 1, 2, 3);
        Deal.Cards(2, 35, 48, 8, 52);
        PhotonServer.RaiseEventAs(others[1], 5, new object[] { 2, 3, 0 });
        play.Do("User_Panel.4.SeeCardsPhotonClick", "ThrowCard_Panel.ThrowCard 3", "Table_Panel.ShowClick");
        // An even side show packs the host, who accepted it, and the round continues between Sara
        // and Tom.
        Assert.Equal(new object[] { 0, 0 }, Others.Sent(8));
        Assert.Contains("packed_TimeOUT_StatusText: Packed", play.Line("Host"));
        PhotonServer.RaiseEventAs(others[0], PlayerCore.showEvent, new object[] { 1, 20, 10, 0 });
        play.Do("wait 2");
        play.Shows("winText: Tom has win the game !");

        NextRound(play, others);
        Deal.Cards(0, 26, 25, 18);
        Deal.Cards(1, 1, 13, 4);
        Deal.Cards(2, 28, 29, 36);
        Show(play);
        // Three hands tie and go to the highest card, which Sara holds.
        play.Shows("winText: Sara has win the game !");
    }

    [Fact]
    public void SideShowAsksThePlayerBeforeWhoHasNotPackedWrappingToTheLastChair()
    {
        using var play = new Play();
        play.RegisterGuest("Host", Play.NewPhone());
        play.Do("Table_Selection_Panel.PlayTableClick", "wait 1", "Select_Table_Panel.JoinTableClick", "wait 0.5");
        // The host is placed in chair 1 of five, so the three others join into chairs 0, 2 and 3.
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "SeatingArrangement", "," + PhotonNetwork.player.UserId + ",,," } });
        play.Do("wait 2");
        var others = new[] { "Sara", "Tom", "Uma" }.Select(name => Others.Join(name)).ToArray();
        NextRound(play, others);
        // Sara's code-8 event comes before the request, so the side show passes over her chair and
        // wraps to Uma in the last chair.
        PhotonServer.RaiseEventAs(others[0], 8, new object[] { 0, 0 });
        PhotonServer.RaiseEventAs(others[1], 5, new object[] { 2, 3, 0 });
        play.Do("User_Panel.4.SeeCardsPhotonClick", "ThrowCard_Panel.ThrowCard 3");
        play.Shows("showButton (can't be clicked) | [chaalButton] | [packButton] | showImage [side show]");
        Deal.Cards(1, 9, 22, 47);
        Deal.Cards(3, 1, 2, 3, 4);
        PhotonServer.RaiseEventAs(others[2], 5, new object[] { 3, 3, 0 });
        // The plus and minus clicks cancel each other, so the bet is unchanged before the side
        // show is accepted.
        play.Do("Table_Panel.PlusBootClick", "Table_Panel.MinusBootClick", "Table_Panel.ShowClick");
        // The request goes from chair 1 to Uma in chair 3, and Uma's lower hand is packed.
        Assert.Equal(new object[] { 3, 1 }, Others.Sent(8));
        Assert.Contains("packed_TimeOUT_StatusText: Packed", play.Line("Uma"));
    }
}
