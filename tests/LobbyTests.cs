/*
 * End-to-end lobby tests that drive the app through a Play session. Each Do step is a string that
 * clicks a panel button, types into a field, swipes, slides, presses escape or waits, and Shows or
 * Screen then checks the rendered panel text. The steps depend on their order, because each click
 * acts on whatever panel the earlier steps left open. Restart relaunches the app over the same
 * saved state, so a stored session, balance or picture can be checked after it. Switches on
 * StandIn.Settings (Offline, GalleryPick, GoogleAccount) change how the steps after them behave,
 * and ServerOutput and LastOtp read back what the server sent.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void AppStartShowsLoginThenResumesSavedGuestSessionAndOfflineShowsLogin()
    {
        // The using declaration disposes the session at the end of the test, so every test starts
        // from a fresh Play.
        using var play = new Play();
        play.Shows("Login_Panel:");
        play.RegisterGuest("Ravi", Play.NewPhone());
        play.Shows("profileNameText: Ravi");
        play.JoinFirstTable();
        // Waiting 20 seconds lets the round start before the player backs out. Leaving then costs
        // the 10 boot of the first table, which the next line checks.
        play.Do("wait 20", "Table_Panel.BackClick", "BackTable_Panel.ExitClick", "wait 2");
        play.Shows("YOU HAVE LOST ₹10 CHIPS");

        play.Restart();
        play.Do("wait 1");
        // Restart resumes the saved guest session with no login step: 10,000 − 10 lost at the
        // table = 9,990.
        play.Shows("profileNameText: Ravi | userCashText: ₹ 9,990 | profileImage [guest avatar 1]");

        // The Offline switch stays set for the Restart below, which must stop at the login panel
        // instead of resuming the session.
        StandIn.Settings.Offline = true;
        play.Restart();
        play.Shows("Login_Panel:");
        Assert.DoesNotContain("Table_Selection_Panel", play.Screen);
    }
}

public class LobbyJobTests
{
    [Fact]
    public void GuestLoginByPhoneRefusesBadNumbersAndWrongOtpThenConnects()
    {
        using var play = new Play();
        var phone = Play.NewPhone();
        play.RegisterGuest("Asha", phone);
        // Logging out and restarting makes the next steps start from the login panel with an
        // already registered number.
        play.Do("Table_Selection_Panel.SettingClick", "Setting_Login_Panel.LogOutClick", "wait 1");
        play.Restart();
        // The checks run in order: empty, non-digit, short, then a well-formed number that is not
        // registered. Each one shows its own message in errorPaytmMobileNoText.
        play.Do("Login_Panel.Guest_Login", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR NUMBER !");
        play.Do("type Guest_Login_Panel.paytmInputNumber 98765x4321", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR NUMBER IN DIGITS !");
        play.Do("type Guest_Login_Panel.paytmInputNumber 98765", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !");
        play.Do("type Guest_Login_Panel.paytmInputNumber 1234567890", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: This number is not registered !");

        // Only a registered number reveals login_VerifyOTPObj.
        play.Do("type Guest_Login_Panel.paytmInputNumber " + phone, "Guest_Login_Panel.SendOTPClick");
        play.Shows("[login_VerifyOTPObj]");
        play.Do("type Guest_Login_Panel.paytmInputNumber 0000", "Guest_Login_Panel.Login_VerifyOTPClick");
        play.Shows("errorPaytmMobileNoText: Invalid OTP !");
        // The 60 second wait lets the resend countdown run out, because a resend during the
        // countdown is refused. LastOtp below then returns the newer code.
        play.Do("wait 60", "Guest_Login_Panel.ResendOTPClick");
        play.Do("type Guest_Login_Panel.paytmInputNumber " + play.LastOtp(phone), "Guest_Login_Panel.Login_VerifyOTPClick", "wait 1");
        play.Shows("profileNameText: Asha | userCashText: ₹ 10,000");
    }

    [Fact]
    public void GuestRegistrationChecksItsFieldsAndTakesSwipedCameraOrGalleryPicture()
    {
        using var play = new Play();
        var phone = Play.NewPhone();
        // The submit has a number but no name, so validation stops at the username message.
        play.Do("Login_Panel.Guest_Login", "Guest_Login_Panel.RegisterClick", "type Guest_Login_Panel.guestInputNumber " + phone, "Guest_Login_Panel.SubmitClick");
        play.Shows("errorUserNameText: PLEASE ENTER YOUR USERNAME !");
        // A failed validation sends no SMS to the number.
        Assert.DoesNotContain(play.ServerOutput, l => l.Contains("[SMS to " + phone + "]"));
        // A type step with no text clears the number field, which leads to the empty-number
        // message.
        play.Do("type Guest_Login_Panel.guestInputName Kiran", "type Guest_Login_Panel.guestInputNumber", "Guest_Login_Panel.SubmitClick");
        play.Shows("errorMobileNoText: PLEASE ENTER YOUR NUMBER !");
        play.Do("type Guest_Login_Panel.guestInputNumber 12345", "Guest_Login_Panel.SubmitClick");
        play.Shows("errorMobileNoText: PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !");

        // Two swipe steps move the avatar picker from the default guest avatar 1 to avatar 3.
        play.Do("swipe SnapScrolling 2");
        play.Shows("guestProfilePic [guest avatar 3]");
        play.Do("Guest_Login_Panel.CameraClick");
        // The camera picture is shown by a generated file name with digits, so the test matches it
        // with a pattern.
        Assert.Matches(@"guestProfilePic \[camera-\d+\.png\]", play.Screen);
        var picture = Path.Combine(play.Folder, "picked.png");
        File.WriteAllBytes(picture, Texture2D.BlankPng);
        // GalleryPick makes the next GalleryClick return this file, and the picture is shown by
        // its file name.
        StandIn.Settings.GalleryPick = picture;
        play.Do("Guest_Login_Panel.GalleryClick");
        play.Shows("guestProfilePic [picked.png]");

        // The number was last set to 12345, so the real number is typed again before submitting.
        play.Do("type Guest_Login_Panel.guestInputNumber " + phone, "Guest_Login_Panel.SubmitClick");
        play.Do("type Guest_Login_Panel.paytmInputNumber " + play.LastOtp(phone), "Guest_Login_Panel.Register_VerifyOTPClick", "wait 1");
        play.Shows("profileNameText: Kiran | userCashText: ₹ 10,000 | profileImage [picked.png]");
        // After the restart the picked picture is still the profile image.
        play.Restart();
        play.Do("wait 1");
        play.Shows("profileImage [picked.png]");
    }

    [Fact]
    public void ResendOtpCountsDownSixtySecondsThenSendsAnotherCode()
    {
        using var play = new Play();
        var phone = Play.NewPhone();
        play.Do("Login_Panel.Guest_Login", "Guest_Login_Panel.RegisterClick", "type Guest_Login_Panel.guestInputName Dev",
            "type Guest_Login_Panel.guestInputNumber " + phone, "Guest_Login_Panel.SubmitClick", "wait 10");
        // Ten seconds after the code is sent, the 60 second countdown reads 00:50 and the resend
        // button is disabled.
        play.Shows("resendOTP (can't be clicked) | countdown: 00:50");
        // Clicking a disabled button makes Do return a line starting with "! <name> can't be
        // clicked".
        Assert.StartsWith("! resendOTP can't be clicked", play.Do("Guest_Login_Panel.ResendOTPClick"));
        // The first code is kept so that after the resend it can be shown to be refused.
        var first = play.LastOtp(phone);
        // 10 + 50 seconds ends the countdown, which removes it from the screen.
        play.Do("wait 50");
        Assert.DoesNotContain("countdown", play.Screen);
        play.Do("Guest_Login_Panel.ResendOTPClick");
        // The resend produces a second SMS to the same number.
        Assert.Equal(2, play.ServerOutput.FindAll(l => l.Contains("[SMS to " + phone + "]")).Count);
        // Once a new code has been sent, the first one is answered with Invalid OTP.
        play.Do("type Guest_Login_Panel.paytmInputNumber " + first, "Guest_Login_Panel.Register_VerifyOTPClick");
        play.Shows("Invalid OTP !");
        play.Do("type Guest_Login_Panel.paytmInputNumber " + play.LastOtp(phone), "Guest_Login_Panel.Register_VerifyOTPClick", "wait 1");
        play.Shows("profileNameText: Dev");
    }

    [Fact]
    public void GoogleSignInRegistersANumberByOtpAndACancelledSignInFails()
    {
        using var play = new Play();
        // No GoogleAccount is configured yet, so the sign-in fails with the Login Failed message.
        play.Do("Login_Panel.Google_Login", "wait 1");
        play.Shows("titleText: Login Failed");

        var picture = Path.Combine(play.Folder, "neha.png");
        File.WriteAllBytes(picture, Texture2D.BlankPng);
        // The account string has three parts split by pipes: display name, id and the file URI of
        // the profile picture. The picture then appears under its file name.
        StandIn.Settings.GoogleAccount = "Neha G|g-1001|" + new System.Uri(picture);
        play.Do("UtilityMessagePanel.CloseClick", "Login_Panel.Google_Login", "wait 1");
        play.Shows("profileNameText: Neha G | profileImage [neha.png]");
        // A Google account starts with an empty number field.
        play.Shows("paytmInputNumber = \"\" (ENTER NUMBER)");
        play.Do("Table_Selection_Panel.PlayTableClick");
        // Playing and the shop are both blocked until a number is verified, and the shop shows
        // Verify_Number_Panel.
        play.Shows("messageText: Please Verify your Registered Paytm Number !");
        play.Do("UtilityMessagePanel.CloseClick", "Table_Selection_Panel.ShopClick");
        play.Shows("Verify_Number_Panel:");
        // The Google number goes through the same digit check as the guest login.
        play.Do("Verify_Number_Panel.VerifyNowClick", "type Table_Selection_Panel.paytmInputNumber 12ab", "Table_Selection_Panel.RegisterGoogle");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR NUMBER IN DIGITS !");
        var phone = Play.NewPhone();
        play.Do("type Table_Selection_Panel.paytmInputNumber " + phone, "Table_Selection_Panel.RegisterGoogle");
        play.Shows("[verifyOTPObj]");
        play.Do("type Table_Selection_Panel.paytmInputNumber " + play.LastOtp(phone), "Table_Selection_Panel.VerifyOTP", "wait 1");
        play.Shows("profileNameText: Neha G | userCashText: ₹ 10,000");

        // After the restart the verified account resumes with its balance, and the OTP entry is no
        // longer shown.
        play.Restart();
        play.Do("wait 1");
        play.Shows("profileNameText: Neha G | userCashText: ₹ 10,000");
        Assert.DoesNotContain("verifyOTPObj", play.Screen);
    }

    [Fact]
    public void ShopAddsNothingUnpaidAndWithdrawsFromTwoHundredUpToTheBalance()
    {
        using var play = new Play();
        play.RegisterGuest("Uma", Play.NewPhone());
        // The amount checks run in order: empty, then non-digit. A valid amount opens the web
        // view.
        play.Do("Table_Selection_Panel.ShopClick", "Add_Withdraw_Panel.AddMoneyClick", "Add_Money_Panel.AddMoneyClick");
        play.Shows("errorText: Please Enter Amount to Add Money !");
        play.Do("type Add_Money_Panel.amount 5x", "Add_Money_Panel.AddMoneyClick");
        play.Shows("errorText: Please Enter Your Amount In Digits !");
        play.Do("type Add_Money_Panel.amount 500", "Add_Money_Panel.AddMoneyClick");
        play.Shows("web view: ");
        // An unpaid web view leaves the balance at 10,000 once it is closed.
        play.Shows("nothing was paid");
        play.Do("WebView_Panel.CloseClick", "wait 1");
        play.Shows("userCashText: ₹ 10,000");

        // After MarkPaid, the same add-money steps credit 500: 10,000 + 500 = 10,500.
        play.Server.MarkPaid("12345678");
        play.Do("Table_Selection_Panel.ShopClick", "Add_Withdraw_Panel.AddMoneyClick", "type Add_Money_Panel.amount 500", "Add_Money_Panel.AddMoneyClick", "WebView_Panel.CloseClick", "wait 1");
        play.Shows("userCashText: ₹ 10,500");

        // The withdrawal checks run in order: empty, below the ₹200 minimum (100), then more than
        // the balance (20,000 > 10,500).
        play.Do("Table_Selection_Panel.ShopClick", "Add_Withdraw_Panel.WithdrawMoneyClick", "Add_Money_Panel.WithdrawMoneyClick");
        play.Shows("errorText: Please Enter Amount to Withdraw Money !");
        play.Do("type Add_Money_Panel.amount 100", "Add_Money_Panel.WithdrawMoneyClick");
        play.Shows("errorText: Minimum withdrawal amount is ₹200 !");
        play.Do("type Add_Money_Panel.amount 20000", "Add_Money_Panel.WithdrawMoneyClick");
        play.Shows("errorText: You don't have enough balance !");
        // A valid withdrawal subtracts the amount and closes Add_Money_Panel: 10,500 − 700 =
        // 9,800.
        play.Do("type Add_Money_Panel.amount 700", "Add_Money_Panel.WithdrawMoneyClick", "wait 3");
        play.Shows("userCashText: ₹ 9,800");
        Assert.DoesNotContain("Add_Money_Panel", play.Screen);
    }
}

public class LobbyPanelTests
{
    [Fact]
    public void SettingsRowsTutorialAndLogOutBackToLogin()
    {
        using var play = new Play();
        play.RegisterGuest("Om", Play.NewPhone());
        // SoundClick toggles the sound rows: the first click shows both switches on, and the
        // second hides them.
        play.Do("Table_Selection_Panel.SettingClick", "Setting_Login_Panel.SoundClick");
        play.Shows("gameRequestOnOff [switch on] | playerTurnOnOff [switch on]");
        play.Do("Setting_Login_Panel.SoundClick");
        Assert.DoesNotContain("gameRequestOnOff", play.Screen);
        play.Do("Setting_Login_Panel.GameTutorialClick");
        play.Shows("GameInfo_Panel:");
        // The logout persists, so the app still opens on the login panel after Restart.
        play.Do("GameInfo_Panel.CloseClick", "Setting_Login_Panel.LogOutClick", "wait 1");
        play.Shows("Login_Panel:");
        Assert.DoesNotContain("Table_Selection_Panel", play.Screen);
        play.Restart();
        play.Shows("Login_Panel:");
    }

    [Fact]
    public void FooterPanelsUserInfoRateUsAndInviteShares()
    {
        using var play = new Play();
        var phone = Play.NewPhone();
        play.RegisterGuest("Lata", phone);
        // Each tuple holds the footer button, the panel it opens and the name of the footer item
        // that stays highlighted while that panel is open.
        foreach (var (click, panel, close) in new[] { ("PolicyClick", "PrivacyPolicy_Panel", "policy"), ("LegalityClick", "Legality_Panel", "legality"), ("ConditionsClick", "Terms_Conditions_Panel", "terms") })
        {
            play.Do("Table_Selection_Panel." + click);
            play.Shows(panel + ":");
            play.Shows(close + " selected [selected]");
            play.Do(panel + ".CloseClick");
            Assert.DoesNotContain(panel, play.Screen);
            // Closing a panel also clears the highlight, so the next iteration starts with no item
            // selected.
            Assert.DoesNotContain("selected [selected]", play.Screen);
        }
        play.Do("Table_Selection_Panel.GameInfoClick");
        play.Shows("GameInfo_Panel:");
        play.Do("GameInfo_Panel.CloseClick", "Table_Selection_Panel.ProfilePicClick");
        // A guest profile shows the guest flag on, the Google flag off and the number marked
        // registered.
        play.Shows("UserInfo_Panel: profilePic [guest avatar 1] | userNameText: Lata | numberText: " + phone + " | totalMoneyText: ₹ 10,000 | fbImage [google off] | guestImage [guest on] | numberRegistered [number registered]");
        play.Do("UserInfo_Panel.CloseClick", "Table_Selection_Panel.RateUsClick");
        // Rate us and the share buttons are observed through the log lines they write, not through
        // a panel.
        play.Shows("log: [open url] https://play.google.com/store/apps/details?id=com.example.cardgame");
        play.Do("Table_Selection_Panel.InviteFriendsClick", "Invite_Friends_Panel.FBShareClick");
        play.Shows("Come and Play with Me !\nhttps://play.google.com/store/apps/details?id=com.example.cardgame");
        play.Do("Invite_Friends_Panel.WhatsappShareClick");
        play.Shows("log: [share to WhatsApp] Come and Play with Me !");
        play.Do("Invite_Friends_Panel.DirectShareClick");
        play.Shows("+ invite picture");
    }

    [Fact]
    public void EscapeOpensTheExitPanelAndExitQuits()
    {
        using var play = new Play();
        // Escape on the login panel opens Exit_Panel. CloseClick dismisses it, and ExitClick sets
        // Host.Quit.
        play.Do("escape");
        play.Shows("Exit_Panel:");
        play.Do("Exit_Panel.CloseClick");
        Assert.DoesNotContain("Exit_Panel", play.Screen);
        play.Do("escape", "Exit_Panel.ExitClick");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void PlayTableNeedsTheTableAmountThenJoinsARoomAndLoadsTheTable()
    {
        // A balance of 60 covers the 10 and 50 boots but not the 100 one.
        using var play = new Play(startingBalance: 60);
        play.RegisterGuest("Zoya", Play.NewPhone());
        play.Do("Table_Selection_Panel.PlayTableClick", "wait 1");
        play.Shows("tables: table [table selected] | boot: 10 | table [table] | boot: 50");
        // The swipe steps move the selection by the given count: +2 goes from the 10 table to the
        // 100 table.
        play.Do("swipe Snap_Table 2");
        play.Shows("table [table] | boot: 50 | table [table selected] | boot: 100");
        play.Do("swipe Snap_Table 1");
        // However far the selection moves, exactly one table is marked selected.
        Assert.Single(Regex.Matches(play.Line("tables"), "table selected"));
        play.Do("swipe Snap_Table -1");
        // The selection sits on the 100 table, more than the 60 balance, so the join is refused.
        // One more −1 step lands on the 50 table, which 60 covers.
        play.Do("Select_Table_Panel.JoinTableClick");
        play.Shows("messageText: You don't have enough Money to Play this table !");
        play.Do("UtilityMessagePanel.CloseClick", "swipe Snap_Table -1", "Select_Table_Panel.JoinTableClick", "wait 2");
        play.Shows("== Table ==");
        play.Shows("Zoya: userNameTxt: Zoya | moneyText: 60");
        // The joined room records the chosen boot under TableBoot.
        Assert.Equal(50, PhotonNetwork.room.CustomProperties["TableBoot"]);
    }

    [Fact]
    public void PrivateTableSliderCreateAndJoinByName()
    {
        using var play = new Play();
        var phone = Play.NewPhone();
        play.RegisterGuest("Ira", phone);
        play.Do("Table_Selection_Panel.PrivateTableClick");
        // At a boot of 10 the pot limit is 1,024 × boot (10,240) and the max bet is 128 × boot
        // (1,280).
        play.Shows("potLimitText: ₹10,240 | maxBetLimitText: ₹1,280 | bootAmountText: ₹10 | minLimitText: ₹10 | maxLimitText: ₹1,000");
        // A slider value of 1.6 gives a boot of 50, which scales both limits: 1,024 × 50 = 51,200
        // and 128 × 50 = 6,400.
        play.Do("slide PrivateTable_Panel.bootSlider 1.6");
        play.Shows("potLimitText: ₹51,200 | maxBetLimitText: ₹6,400");
        play.Shows("bootAmountText: ₹50");
        play.Shows("createButton (can't be clicked)");
        Assert.StartsWith("! createButton can't be clicked", play.Do("PrivateTable_Panel.CreateTableClick"));
        // Setting the slider back to 0 restores the boot of 10 and enables createButton.
        play.Do("slide PrivateTable_Panel.bootSlider 0", "PrivateTable_Panel.CreateTableClick", "wait 2");
        play.Shows("== Table ==");
        // The private room is named PrivateTable:1001 and is hidden from public room lists, so it
        // can only be joined by its name.
        Assert.Equal("PrivateTable:1001", PhotonNetwork.room.Name);
        Assert.False(PhotonNetwork.room.IsVisible);
        play.Shows("[inviteObj]");
        // After 15 seconds alone at the table, the invite object shows on Seat 0.
        play.Do("wait 15");
        Assert.Contains("[inviteObj]", play.Line("Seat 0"));

        play.Do("Table_Panel.BackClick", "BackTable_Panel.ExitClick", "wait 2");
        // Joining by name checks an empty name, then an unknown one, and then enters the room
        // created above.
        play.Do("Table_Selection_Panel.PrivateTableClick", "PrivateTable_Panel.JoinTableClick", "Join_Table_Panel.JoinRoomClick");
        play.Shows("errorRoomNameTxt: Please Enter Table Name");
        play.Do("type Join_Table_Panel.enterRoomName 999", "Join_Table_Panel.JoinRoomClick", "wait 1");
        play.Shows("errorRoomNameTxt: Table does not exist or is full !");
        play.Do("type Join_Table_Panel.enterRoomName 1001", "Join_Table_Panel.JoinRoomClick", "wait 2");
        play.Shows("== Table ==");
        Assert.Equal("PrivateTable:1001", PhotonNetwork.room.Name);
    }
}
