using UnityEngine;

namespace Constants
{
    /// <summary>
    /// Every address here is a compile-time const, so assemblies that reference these fields copy
    /// the string into their own code; changing a value requires rebuilding those callers too.
    /// register_with_FB and register_with_number point at the same register.php, so the server must
    /// tell the two kinds of registration apart from the request body, and changing one address
    /// does not change the other. All addresses share one host and version path, so moving servers
    /// means editing every line.
    /// </summary>
    public class APILink
    {
        //API Endpoint For Login
        public const string login = "https://game-server.example/wservice/v0.1/login.php";
        //API Endpoint For OTPCheck
        public const string verifyOTP = "https://game-server.example/wservice/v0.1/verify_otp.php";
        //API Endpoint For Login With FB
        public const string login_with_FB = "https://game-server.example/wservice/v0.1/login_with_fb.php";
        //API Endpoint For Register With FB
        public const string register_with_FB = "https://game-server.example/wservice/v0.1/register.php";
        //API Endpoint For Register With Number
        public const string register_with_number = "https://game-server.example/wservice/v0.1/register.php";
        //API Endpoint For Registering Bot User
        public const string register_Bot_User = "https://game-server.example/wservice/v0.1/register_bot.php";
        //API Endpoint For Getting Data Of The DashBoard
        public const string dashboard = "https://game-server.example/wservice/v0.1/dashboard.php";
        //API Endpoint For Table Action
        public const string table_Action = "https://game-server.example/wservice/v0.1/table_action.php";
        //API Endpoint For Adding Money
        public const string add_Money = "https://game-server.example/wservice/v0.1/add_money.php";
        //API Endpoint For Withdrawing Money
        public const string withdraw_Money = "https://game-server.example/wservice/v0.1/withdraw_money.php";
        //API Endpoint For Getting Balance
        public const string get_Balance = "https://game-server.example/wservice/v0.1/get_money_by_user.php";
        //API Endpoint For generating unique id
        public const string unique_roundID = "https://game-server.example/wservice/v0.1/generate_unique_code.php";
        //API Endpoint For Getting FB Friend Details
        public const string get_Friends_Details = "https://game-server.example/wservice/v0.1/get_friends_details.php";
        //API Endpoint For Creating Private Table
        public const string create_Private_Table = "https://game-server.example/wservice/v0.1/create_private_table.php";
    }
}
