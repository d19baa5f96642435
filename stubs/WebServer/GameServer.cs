// Stand-in for the game's PHP web service under /wservice/v0.1/: a small HTTP server on loopback that
// keeps its accounts, and the ids and codes it hands out, in one JSON file (read at start, written when
// they change), and computes every answer from what it is sent. The SMS gateway is not
// rebuilt: an OTP is printed on this server's output. A number counts as registered once verified. add_money.php stands for the payment gateway,
// which is billing: it answers that nothing was paid, unless a test's own call marked the payment paid.
// c_key and c_secret are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace WebServer
{
    public class GameServer : IDisposable
    {
        class Account
        {
            public string Id, Name, Phone = string.Empty, FbId = string.Empty, Otp;
            public bool Verified;
            public int Balance;
        }

        class Saved
        {
            public List<Account> Accounts;
            public int LastId, LastCode, LastTable;
        }

        public int Port { get; }
        public int StartingBalance { get; }
        public int Commission { get; }
        public Action<string> Output = Console.WriteLine;
        readonly List<Account> accounts = new List<Account>();
        readonly HashSet<string> paidTransactions = new HashSet<string>();
        readonly string tables;
        readonly HttpListener listener = new HttpListener();
        readonly System.Random random = new System.Random();
        readonly string dataFolder, dataFile;
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };
        string saved;
        int lastId, lastCode, lastTable;

        /// <param name="dataFolder">The folder of webservice.json, which keeps the accounts and the ids and codes handed out.</param>
        public GameServer(int port, int startingBalance, int commission, string dataFolder)
        {
            Port = port; StartingBalance = startingBalance; Commission = commission;
            this.dataFolder = dataFolder;
            dataFile = Path.Combine(dataFolder, "webservice.json");
            tables = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tables.json"));
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            if (!File.Exists(dataFile)) return;
            saved = File.ReadAllText(dataFile);
            var state = JsonSerializer.Deserialize<Saved>(saved, jsonOptions);
            accounts.AddRange(state.Accounts);
            (lastId, lastCode, lastTable) = (state.LastId, state.LastCode, state.LastTable);
        }

        void Save()
        {
            var state = JsonSerializer.Serialize(new Saved { Accounts = accounts, LastId = lastId, LastCode = lastCode, LastTable = lastTable }, jsonOptions);
            if (state == saved) return;
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(dataFile, saved = state);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Handle(listener.GetContext()); }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
            Output("Game web service stand-in listening on http://127.0.0.1:" + Port);
        }

        public void Dispose() => listener.Close();

        /// <summary>Marks a payment of the payment gateway paid; only a test calls this.</summary>
        public void MarkPaid(string transactionId) { lock (accounts) paidTransactions.Add(transactionId); }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var fields = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            string answer;
            var path = request.Url.AbsolutePath;
            if (!path.StartsWith("/wservice/v0.1/")) { context.Response.StatusCode = 404; answer = "Not Found"; }
            else lock (accounts)
                {
                    answer = Answer(path.Substring("/wservice/v0.1/".Length), name => fields[name] ?? string.Empty);
                    Save();
                }
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Reply(bool ok, string message, object data = null) => JsonSerializer.Serialize(new Dictionary<string, object>
        {
            ["response"] = new Dictionary<string, object>
            {
                ["type"] = ok ? "True" : "False",
                ["responseMsg"] = message,
                ["responseData"] = data ?? new Dictionary<string, object>(),
            },
        });

        Account ById(string id) => accounts.FirstOrDefault(a => a.Id == id);
        Account ByPhone(string phone) => accounts.FirstOrDefault(a => a.Phone == phone && phone != string.Empty);

        void SendOtp(Account account)
        {
            account.Otp = random.Next(1000, 10000).ToString();
            Output("[SMS to " + account.Phone + "] Your OTP is " + account.Otp);
        }

        Account Create(string name, int balance)
        {
            var account = new Account { Id = (++lastId).ToString(), Name = name, Balance = balance };
            accounts.Add(account);
            return account;
        }

        string Answer(string endpoint, Func<string, string> field)
        {
            Account account;
            int amount;
            switch (endpoint)
            {
                case "register.php":
                    if (field("phone_number") == string.Empty) return Reply(false, "Please enter your number !");
                    account = ByPhone(field("phone_number"));
                    if (account != null && account.Verified) return Reply(false, "This number is already registered !");
                    account ??= Create(field("user_name"), StartingBalance);
                    account.Name = field("user_name");
                    account.Phone = field("phone_number");
                    account.FbId = field("fb_id");
                    SendOtp(account);
                    return Reply(true, "OTP sent to " + account.Phone);
                case "login.php":
                    account = ByPhone(field("phone_number"));
                    if (account == null) return Reply(false, "This number is not registered !");
                    SendOtp(account);
                    return Reply(true, "OTP sent to " + account.Phone);
                case "verify_otp.php":
                    account = ByPhone(field("phone_number"));
                    if (account == null || account.Otp == null || account.Otp != field("phone_otp")) return Reply(false, "Invalid OTP !");
                    account.Otp = null;
                    account.Verified = true;
                    return Reply(true, "Number verified", new { user_id = account.Id, user_name = account.Name });
                case "login_with_fb.php":
                    account = accounts.FirstOrDefault(a => a.FbId == field("fb_id") && a.FbId != string.Empty);
                    if (account == null) return Reply(false, "No account for this Google id");
                    if (!account.Verified) SendOtp(account);
                    return Reply(true, "Logged in", new { user_id = account.Id, user_phone_number = account.Phone, user_phone_verified = account.Verified ? "1" : "0" });
                case "dashboard.php":
                    account = ById(field("user_id"));
                    if (account == null) return Reply(false, "User not found !");
                    return Reply(true, "Dashboard", new
                    {
                        user_name = account.Name, user_phone_number = account.Phone, user_balance = account.Balance.ToString(),
                        app_commission = Commission.ToString(), table_data = JsonDocument.Parse(tables).RootElement,
                    });
                case "get_money_by_user.php":
                    account = ById(field("user_id"));
                    if (account == null) return Reply(false, "User not found !", new { user_balance = "0" });
                    return Reply(true, "Balance", new { user_balance = account.Balance.ToString() });
                case "add_money.php":
                    account = ById(field("user_id"));
                    if (account == null || !int.TryParse(field("amount"), out amount) || amount <= 0) return Reply(false, "Invalid payment request !");
                    if (!paidTransactions.Remove(field("transaction_id"))) return Reply(false, "Payment not completed: nothing was paid, nothing was added.");
                    account.Balance += amount;
                    return Reply(true, "₹" + amount + " added to your balance !");
                case "withdraw_money.php":
                    account = ById(field("user_id"));
                    if (account == null) return Reply(false, "User not found !");
                    if (!int.TryParse(field("amount"), out amount)) return Reply(false, "Please enter a valid amount !");
                    if (amount < 200) return Reply(false, "Minimum withdrawal amount is ₹200 !");
                    if (amount > account.Balance) return Reply(false, "You don't have enough balance !");
                    account.Balance -= amount;
                    return Reply(true, "₹" + amount + " withdrawn !");
                case "table_action.php":
                    account = ById(field("user_id"));
                    if (account == null || !int.TryParse(field("amount"), out amount)) return Reply(false, "Invalid table action !");
                    switch (field("action_type"))
                    {
                        case "boot": case "blind": case "chal": case "show": case "sideshow": account.Balance -= amount; break;
                        case "win": account.Balance += amount - amount / Commission; break;
                        case "draw": account.Balance += amount; break;
                        default: return Reply(false, "Unknown action type !");
                    }
                    return Reply(true, field("action_type") + " recorded for round " + field("round_unique_id"));
                case "register_bot.php":
                    if (!int.TryParse(field("amount"), out amount)) return Reply(false, "Invalid amount !");
                    return Reply(true, "Bot registered", new { user_id = Create("Bot", amount).Id });
                case "generate_unique_code.php":
                    return Reply(true, "Code generated", new { unique_code = "R" + (++lastCode).ToString("D6") });
                case "create_private_table.php":
                    if (ById(field("user_id")) == null) return Reply(false, "User not found !");
                    return Reply(true, "Table created", new { table_id = (++lastTable + 1000).ToString() });
                default:
                    return Reply(false, "Unknown service " + endpoint);
            }
        }
    }
}
