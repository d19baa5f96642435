using System.IO;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void AppStartShowsLoginThenResumesSavedGuestSessionAndOfflineShowsLogin()
    {
        using var play = new Play();
        Assert.Contains("Login_Panel:", play.Screen);
        play.RegisterGuest("Ravi", Play.NewPhone());
        Assert.Contains("profileNameText: Ravi", play.Line("Table_Selection_Panel"));

        play.Restart();
        play.Do("wait 1");
        Assert.Contains("profileNameText: Ravi | userCashText: ₹ 10,000 | profileImage [guest avatar 1]", play.Line("Table_Selection_Panel"));

        StandIn.Settings.Offline = true;
        play.Restart();
        Assert.Contains("Login_Panel:", play.Screen);
        Assert.DoesNotContain("Table_Selection_Panel", play.Screen);
    }
}
