using System.IO;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void AppStartShowsLoginThenResumesSavedGuestSessionAndOfflineShowsLogin()
    {
        using var play = new Play();
        play.Shows("Login_Panel:");
        play.RegisterGuest("Ravi", Play.NewPhone());
        play.Shows("profileNameText: Ravi");

        play.Restart();
        play.Do("wait 1");
        play.Shows("profileNameText: Ravi | userCashText: ₹ 10,000 | profileImage [guest avatar 1]");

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
        play.Do("Table_Selection_Panel.SettingClick", "Setting_Login_Panel.LogOutClick", "wait 1");
        play.Restart();
        play.Do("Login_Panel.Guest_Login", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR NUMBER !");
        play.Do("type Guest_Login_Panel.paytmInputNumber 98765x4321", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR NUMBER IN DIGITS !");
        play.Do("type Guest_Login_Panel.paytmInputNumber 98765", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !");
        play.Do("type Guest_Login_Panel.paytmInputNumber 1234567890", "Guest_Login_Panel.SendOTPClick");
        play.Shows("errorPaytmMobileNoText: This number is not registered !");

        play.Do("type Guest_Login_Panel.paytmInputNumber " + phone, "Guest_Login_Panel.SendOTPClick");
        play.Shows("[login_VerifyOTPObj]");
        play.Do("type Guest_Login_Panel.paytmInputNumber 0000", "Guest_Login_Panel.Login_VerifyOTPClick");
        play.Shows("errorPaytmMobileNoText: Invalid OTP !");
        play.Do("type Guest_Login_Panel.paytmInputNumber " + play.LastOtp(phone), "Guest_Login_Panel.Login_VerifyOTPClick", "wait 1");
        play.Shows("profileNameText: Asha | userCashText: ₹ 10,000");
    }

    [Fact]
    public void GuestRegistrationChecksItsFieldsAndTakesSwipedCameraOrGalleryPicture()
    {
        using var play = new Play();
        play.Do("Login_Panel.Guest_Login", "Guest_Login_Panel.RegisterClick", "Guest_Login_Panel.SubmitClick");
        play.Shows("errorUserNameText: PLEASE ENTER YOUR USERNAME ! | errorMobileNoText: PLEASE ENTER YOUR NUMBER !");
        play.Do("type Guest_Login_Panel.guestInputName Kiran", "type Guest_Login_Panel.guestInputNumber 12345", "Guest_Login_Panel.SubmitClick");
        play.Shows("errorMobileNoText: PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !");

        play.Do("swipe SnapScrolling 2");
        play.Shows("guestProfilePic [guest avatar 3]");
        play.Do("Guest_Login_Panel.CameraClick");
        Assert.Matches(@"guestProfilePic \[camera-\d+\.png\]", play.Screen);
        var picture = Path.Combine(play.Folder, "picked.png");
        File.WriteAllBytes(picture, Texture2D.BlankPng);
        StandIn.Settings.GalleryPick = picture;
        play.Do("Guest_Login_Panel.GalleryClick");
        play.Shows("guestProfilePic [picked.png]");

        var phone = Play.NewPhone();
        play.Do("type Guest_Login_Panel.guestInputNumber " + phone, "Guest_Login_Panel.SubmitClick");
        play.Do("type Guest_Login_Panel.paytmInputNumber " + play.LastOtp(phone), "Guest_Login_Panel.Register_VerifyOTPClick", "wait 1");
        play.Shows("profileNameText: Kiran | userCashText: ₹ 10,000 | profileImage [picked.png]");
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
        play.Shows("resendOTP (can't be clicked) | countdown: 00:50");
        Assert.StartsWith("! resendOTP can't be clicked", play.Do("Guest_Login_Panel.ResendOTPClick"));
        var first = play.LastOtp(phone);
        play.Do("wait 50");
        Assert.DoesNotContain("countdown", play.Screen);
        play.Do("Guest_Login_Panel.ResendOTPClick");
        Assert.Equal(2, play.ServerOutput.FindAll(l => l.Contains("[SMS to " + phone + "]")).Count);
        play.Do("type Guest_Login_Panel.paytmInputNumber " + first, "Guest_Login_Panel.Register_VerifyOTPClick");
        play.Shows("Invalid OTP !");
        play.Do("type Guest_Login_Panel.paytmInputNumber " + play.LastOtp(phone), "Guest_Login_Panel.Register_VerifyOTPClick", "wait 1");
        play.Shows("profileNameText: Dev");
    }

    [Fact]
    public void GoogleSignInRegistersANumberByOtpAndACancelledSignInFails()
    {
        using var play = new Play();
        play.Do("Login_Panel.Google_Login", "wait 1");
        play.Shows("titleText: Login Failed");

        StandIn.Settings.GoogleAccount = "Neha G|g-1001|https://photos.example/neha.png";
        play.Do("UtilityMessagePanel.CloseClick", "Login_Panel.Google_Login", "wait 1");
        play.Shows("profileNameText: Neha G");
        play.Shows("paytmInputNumber = \"\" (ENTER NUMBER)");
        play.Do("Table_Selection_Panel.PlayTableClick");
        play.Shows("messageText: Please Verify your Registered Paytm Number !");
        play.Do("UtilityMessagePanel.CloseClick", "type Table_Selection_Panel.paytmInputNumber 12ab", "Table_Selection_Panel.RegisterGoogle");
        play.Shows("errorPaytmMobileNoText: PLEASE ENTER YOUR NUMBER IN DIGITS !");
        var phone = Play.NewPhone();
        play.Do("type Table_Selection_Panel.paytmInputNumber " + phone, "Table_Selection_Panel.RegisterGoogle");
        play.Shows("[verifyOTPObj]");
        play.Do("type Table_Selection_Panel.paytmInputNumber " + play.LastOtp(phone), "Table_Selection_Panel.VerifyOTP", "wait 1");
        play.Shows("profileNameText: Neha G | userCashText: ₹ 10,000");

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
        play.Do("Table_Selection_Panel.ShopClick", "Add_Withdraw_Panel.AddMoneyClick", "Add_Money_Panel.AddMoneyClick");
        play.Shows("errorText: Please Enter Amount to Add Money !");
        play.Do("type Add_Money_Panel.amount 5x", "Add_Money_Panel.AddMoneyClick");
        play.Shows("errorText: Please Enter Your Amount In Digits !");
        play.Do("type Add_Money_Panel.amount 500", "Add_Money_Panel.AddMoneyClick");
        play.Shows("web view: ");
        play.Shows("nothing was paid");
        play.Do("WebView_Panel.CloseClick", "wait 1");
        play.Shows("userCashText: ₹ 10,000");

        play.Server.MarkPaid("12345678");
        play.Do("Table_Selection_Panel.ShopClick", "Add_Withdraw_Panel.AddMoneyClick", "type Add_Money_Panel.amount 500", "Add_Money_Panel.AddMoneyClick", "WebView_Panel.CloseClick", "wait 1");
        play.Shows("userCashText: ₹ 10,500");

        play.Do("Table_Selection_Panel.ShopClick", "Add_Withdraw_Panel.WithdrawMoneyClick", "Add_Money_Panel.WithdrawMoneyClick");
        play.Shows("errorText: Please Enter Amount to Withdraw Money !");
        play.Do("type Add_Money_Panel.amount 100", "Add_Money_Panel.WithdrawMoneyClick");
        play.Shows("errorText: Minimum withdrawal amount is ₹200 !");
        play.Do("type Add_Money_Panel.amount 20000", "Add_Money_Panel.WithdrawMoneyClick");
        play.Shows("errorText: You don't have enough balance !");
        play.Do("type Add_Money_Panel.amount 700", "Add_Money_Panel.WithdrawMoneyClick", "wait 3");
        play.Shows("userCashText: ₹ 9,800");
        Assert.DoesNotContain("Add_Money_Panel", play.Screen);
    }
}
