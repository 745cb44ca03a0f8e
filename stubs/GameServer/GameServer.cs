// Stand-in for the game's backend server (api.php, index.php and the pages, pictures and update it
// serves). It is not the real server: it keeps its state in memory, starts from seed.json, and
// answers with the app's own protocol classes (HttpProtocl.cs). Billing answers unpaid: only a
// test's own call marks an order paid, makes a user VIP or grants a renewal.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace GameServer
{
    public class SeedGame : GameListInfo
    {
        public int[] Cates;

        public bool ShouldSerializeCates() { return false; }
    }

    public class SeedQuestion : QuestionInfo
    {
        public int grade;
        public int term;
    }

    public class Seed
    {
        public int Coins;
        public string Version;
        public SCPageInfo Page;
        public Dictionary<string, string> CopyRight;
        public Dictionary<string, string> GameVersion;
        public Dictionary<string, string> Update;
        public Dictionary<string, CateInfo[]> Cates;
        public List<SeedGame> Games;
        public Dictionary<int, string> Grades;
        public Dictionary<int, string> Terms;
        public List<SeedQuestion> Questions;
        public PayRecord FirstProduct;
        public PayRecord[] Products;
        public string WechatAppId;
        public string WechatPartnerId;
        public string AlipayAppId;
    }

    public class User
    {
        public int Id;
        public string Name;
        public string Password;
        public string InviteCode;
        public string AppID;
        public string RegisterDevice;
        public HashSet<string> Devices = new HashSet<string>();
        public int Coins;
        public int Stage;
        public int Grade;
        public string CardName;
        public string CardID;
        public bool Vip;
        public bool Paid;
        public int Fighting;
        public DateTime LastLogin;
        public List<GameRecord> Records = new List<GameRecord>();
        /// <summary>Set by a test's own call: the real-name check fails (err 101).</summary>
        public bool CardFails;
        /// <summary>Set by a test's own call: web games answer err 104.</summary>
        public bool GameBlocked;
        /// <summary>Set by a test's own call: the iOS renewal is granted.</summary>
        public bool RenewalGranted;
    }

    public class Order
    {
        public string No;
        public int UserId;
        public int ProductId;
        public double Price;
        public string Way;
        /// <summary>Set only by a test's own call (MarkPaid).</summary>
        public bool Paid;
    }

    public class GameServer
    {
        readonly object m_lock = new object();
        HttpListener m_listener;
        Thread m_thread;
        int m_nextUser = 10001;
        int m_nextOrder = 1;

        public Seed Seed;
        public readonly List<User> Users = new List<User>();
        public readonly List<Order> Orders = new List<Order>();
        /// <summary>Every request received, path and query, in order.</summary>
        public readonly List<string> Requests = new List<string>();
        public Action<string> Log = Console.WriteLine;
        public string Url { get; private set; }

        public GameServer() : this(Path.Combine(AppContext.BaseDirectory, "seed.json")) { }

        public GameServer(string seedPath)
        {
            Seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
        }

        /// <summary>Serves http://127.0.0.1:port/ (a free port for 0) until Stop.</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(Url);
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true };
            m_thread.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Log("error " + e.Message);
                    context.Response.StatusCode = 500;
                }
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            NameValueCollection q = HttpUtility.ParseQueryString(context.Request.Url.Query);
            // A POST's form fields (the account calls) are read as the query's are.
            string form = context.Request.HasEntityBody ? new StreamReader(context.Request.InputStream).ReadToEnd() : "";
            q.Add(HttpUtility.ParseQueryString(form));
            string type = "application/json; charset=utf-8";
            byte[] body;
            int status = 200;
            lock (m_lock)
            {
                Requests.Add(path + context.Request.Url.Query);
                if (path == "api.php" || path == "index.php" || path.EndsWith(".php"))
                {
                    object answer = Answer(path, q);
                    body = Encoding.UTF8.GetBytes(answer as string ?? JsonConvert.SerializeObject(answer));
                    if (answer is string) type = "text/plain; charset=utf-8";
                }
                else if (path.EndsWith(".png"))
                {
                    type = "image/png";
                    body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
                }
                else if (path.EndsWith(".html"))
                {
                    type = "text/html; charset=utf-8";
                    body = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + path + "</title></head><body>" + path + "</body></html>");
                }
                else if (path.StartsWith("download/") && path.EndsWith(".apk"))
                {
                    type = "application/vnd.android.package-archive";
                    body = new byte[256 * 1024];
                }
                else
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
            Log(context.Request.HttpMethod + " /" + path + context.Request.Url.Query + " " + status);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        string Abs(string relative) { return relative.Length == 0 || relative.StartsWith("http") ? relative : Url + relative; }

        static SCLogon Suc(int code) { return new SCLogon { result = "suc", suc_code = code }; }

        static SCLogon Err(int code) { return new SCLogon { result = "fail", err_code = code }; }

        static int Int(NameValueCollection q, string key)
        {
            int value;
            return int.TryParse(q[key], out value) ? value : 0;
        }

        public User FindUser(int id) { return Users.FirstOrDefault(u => u.Id == id); }

        public User FindUser(string name) { return Users.FirstOrDefault(u => u.Name == name); }

        /// <summary>A test's own call: an account made without the app.</summary>
        public User AddUser(string name, string password, string device)
        {
            lock (m_lock)
            {
                User u = new User { Id = m_nextUser++, Name = name, Password = password, RegisterDevice = device, Coins = Seed.Coins };
                u.Devices.Add(device);
                Users.Add(u);
                return u;
            }
        }

        /// <summary>A test's own call: the payment went through.</summary>
        public void MarkPaid(string orderNo)
        {
            lock (m_lock) Orders.First(o => o.No == orderNo).Paid = true;
        }

        /// <summary>The term of the school year on this date: 2 from February to July, else 1.</summary>
        static int TermNow()
        {
            int month = DateTime.Now.Month;
            return month >= 2 && month <= 7 ? 2 : 1;
        }

        object Answer(string path, NameValueCollection q)
        {
            switch (path)
            {
                case "app.php":
                    return Seed.CopyRight;
                case "game.php":
                    Dictionary<string, string> game = new Dictionary<string, string>(Seed.GameVersion);
                    game["app.logo"] = Abs(game["app.logo"]);
                    return game;
                case "android-update.php":
                    return new ForceUpdateInfo
                    {
                        version = "v" + Seed.Version,
                        versionCode = Functions.GetVersionList(Seed.Version).Aggregate(0, (a, b) => a * 100 + b),
                        application = Url + "download/app-9527.apk",
                        appPackageSize = Seed.Update["appPackageSize"],
                        update = Seed.Update["update"],
                        time = Seed.Update["time"],
                    };
            }
            string key = (q["do"] ?? "") + "/" + (q["event"] ?? "");
            User user = FindUser(Int(q, "UserID"));
            switch (key)
            {
                case "user/login": return Login(q);
                case "user/add": return AddAccount(q);
                case "user/modify": return Modify(q);
                case "user/index":
                    if (user == null) return Err(100);
                    bool first = user.LastLogin.Date != DateTime.Today;
                    user.LastLogin = DateTime.Now;
                    return Suc(first ? 1 : 0);
                case "userinfo/grade":
                    if (user == null) return Err(100);
                    user.Stage = Int(q, "StageID");
                    user.Grade = Int(q, "GradeID");
                    return Suc(user.Id);
                case "userinfo/card":
                    if (user == null) return Err(100);
                    if (user.CardFails) return Err(101);
                    user.CardName = q["CardName"];
                    user.CardID = q["CardID"];
                    return Suc(user.Id);
                case "index/cate":
                    CateInfo[] cates;
                    return Seed.Cates.TryGetValue(q["ids"] ?? "", out cates) ? new SCCate { result = "suc", CateList = cates } : new SCCate { result = "fail" };
                case "index/game":
                    int cate = Int(q, "CateID");
                    return new SCGameList { result = "suc", GameList = Seed.Games.Where(g => g.Cates.Contains(cate)).Select(Public).ToArray() };
                case "my/":
                    if (user == null) return new SCMy { result = "fail" };
                    return new SCMy
                    {
                        result = "suc",
                        UserName = user.Name,
                        StageID = user.Stage.ToString(),
                        GradeID = Seed.Grades.TryGetValue(user.Grade, out string grade) ? grade : "",
                        SemesterName = user.Grade == 0 ? "" : Seed.Terms[TermNow()],
                        WanBi = user.Coins,
                        Fighting = user.Fighting,
                    };
                case "game/":
                    if (user == null) return Err(101);
                    if (string.IsNullOrEmpty(user.CardID)) return Err(102);
                    if (user.Coins < 200) return Err(103);
                    if (user.GameBlocked) return Err(104);
                    user.Coins -= 200;
                    return Suc(user.Coins);
                case "game/endgame":
                    if (user == null) return Err(101);
                    user.Records.Add(Record(q, 200, 0, 0));
                    return Suc(user.Id);
                case "game/swwz":
                    if (user == null) return new SCThoughtKing { result = "fail", err_code = 101 };
                    if (string.IsNullOrEmpty(user.CardID)) return new SCThoughtKing { result = "fail", err_code = 102 };
                    if (user.Grade == 0) return new SCThoughtKing { result = "fail", err_code = 103 };
                    if (!user.Vip) return new SCThoughtKing { result = "fail", err_code = 104 };
                    return new SCThoughtKing { result = "suc", suc_code = user.Id, GradeID = user.Grade, Term_ID = TermNow(), Question_Num = Seed.Page.Questions_Num };
                case "subject/":
                    int count = Int(q, "Question_Num");
                    QuestionInfo[] list = Seed.Questions.Where(x => x.grade == Int(q, "GradeID") && x.term == Int(q, "Term_ID")).Take(count)
                        .Select(x => new QuestionInfo { ID = x.ID, title = x.title, content = x.content, answer = x.answer, img = Abs(x.img) }).ToArray();
                    return new SCQuestionList { result = list.Length > 0 ? "suc" : "fail", SubjectList = list };
                case "game/end_swwz":
                    if (user == null) return new SCThoughtKingEnd { result = "fail", err_code = 101 };
                    int total = Int(q, "QuestionTotal"), right = Int(q, "RightNum"), wrong = Int(q, "ErrorNum");
                    int coins = right * Seed.Page.Reward_Wb - wrong * Seed.Page.Deduct_Wb;
                    double rate = total > 0 ? right * 100.0 / total : 0;
                    user.Coins += coins;
                    user.Fighting += right;
                    user.Records.Add(Record(q, wrong * Seed.Page.Deduct_Wb, total, rate));
                    return new SCThoughtKingEnd { result = "suc", suc_code = user.Id, WanBi = coins, Pass_rate = rate };
                case "gamelog/":
                    if (user == null || user.Records.Count == 0) return new SCRecord { result = "fail" };
                    return new SCRecord { result = "suc", GameLogList = user.Records.ToArray() };
                case "page/":
                    return Seed.Page;
                case "realname/":
                    if (user == null || string.IsNullOrEmpty(user.CardID)) return new SCRealName { result = "fail", err_code = 100 };
                    return new SCRealName { result = "suc", suc_code = user.Id, CardName = user.CardName, CardID = user.CardID };
                case "product/":
                    if (user == null) return new SCPayVIP { result = "fail" };
                    return new SCPayVIP { result = "suc", GameLogList = user.Paid ? Seed.Products : new[] { Seed.FirstProduct } };
                case "ali_pay/": return AliPay(q, user);
                case "wxpay_pay/": return WechatPay(q, user);
                case "pay_query/":
                    Order order = Orders.FirstOrDefault(o => o.No == q["Out_Trade_No"]);
                    if (order == null || !order.Paid) return Err(100);
                    User buyer = FindUser(order.UserId);
                    buyer.Vip = true;
                    buyer.Paid = true;
                    return Suc(buyer.Id);
                case "ios/":
                    return user != null && user.RenewalGranted ? Suc(user.Id) : Err(100);
            }
            return Err(404);
        }

        SCLogon Login(NameValueCollection q)
        {
            User u = FindUser(q["UserName"]);
            if (u == null) return Err(100);
            if (u.Password != q["Password"]) return Err(101);
            string device = q["Device_ID"] ?? "";
            if (!u.Devices.Contains(device))
            {
                if (u.Devices.Count >= 3) return Err(102);
                u.Devices.Add(device);
            }
            return Suc(u.Id);
        }

        SCLogon AddAccount(NameValueCollection q)
        {
            string device = q["Device_ID"] ?? "";
            if (FindUser(q["UserName"]) != null) return Err(100);
            if (Users.Count(u => u.RegisterDevice == device) >= 3) return Err(101);
            User user = AddUser(q["UserName"], q["Password"], device);
            user.InviteCode = q["InviteCode"];
            user.AppID = q["AppID"];
            return Suc(user.Id);
        }

        SCLogon Modify(NameValueCollection q)
        {
            User u = FindUser(q["UserName"]);
            if (u == null) return Err(100);
            if (u.Password != q["Password"]) return Err(101);
            u.Password = q["NewPassword"];
            return Suc(u.Id);
        }

        GameListInfo Public(SeedGame g)
        {
            return new GameListInfo { Game_ID = g.Game_ID, Game_Name = g.Game_Name, Score = g.Score, Introduce = g.Introduce, Game_Pic = Abs(g.Game_Pic), Game_Url = Abs(g.Game_Url), Is_cross = g.Is_cross, labels = g.labels };
        }

        static GameRecord Record(NameValueCollection q, int deducted, int lines, double accuracy)
        {
            long start = long.TryParse(q["StartTime"], out long s) ? s : DateTimeOffset.Now.ToUnixTimeSeconds();
            return new GameRecord
            {
                Date = DateTimeOffset.FromUnixTimeSeconds(start).ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                Deduct_WanBi = deducted,
                Total_Duration = Int(q, "Duration"),
                Total_Lines = lines,
                Accuracy = Math.Round(accuracy, 1),
            };
        }

        Order NewOrder(NameValueCollection q, User user, string way)
        {
            Order order = new Order { No = DateTime.Now.ToString("yyyyMMddHHmmss") + (m_nextOrder++).ToString("D4"), UserId = user.Id, ProductId = Int(q, "Product_ID"), Way = way };
            double.TryParse(q["Price"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out order.Price);
            Orders.Add(order);
            return order;
        }

        static string Sign(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>The order string the phone's Alipay SDK takes, HTML-encoded as the server sends it.</summary>
        object AliPay(NameValueCollection q, User user)
        {
            if (user == null) return Err(101);
            Order order = NewOrder(q, user, "alipay");
            PayRecord product = Seed.Products.Append(Seed.FirstProduct).FirstOrDefault(p => p.Product_ID == order.ProductId);
            string biz = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "out_trade_no", order.No },
                { "product_code", "QUICK_MSECURITY_PAY" },
                { "subject", product == null ? "VIP" : product.Product_Name },
                { "total_amount", order.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) },
            });
            string text = "app_id=" + Seed.AlipayAppId + "&biz_content=" + biz + "&charset=utf-8&method=alipay.trade.app.pay&sign_type=RSA2&timestamp=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "&version=1.0";
            // The sign here is an uppercase hex MD5 of the text. Alipay's own order strings with
            // sign_type RSA2 carry an RSA signature over SHA-256 instead.
            return WebUtility.HtmlEncode(text + "&sign=" + Sign(text));
        }

        object WechatPay(NameValueCollection q, User user)
        {
            if (user == null) return Err(101);
            Order order = NewOrder(q, user, "wechat");
            WechatInfo info = new WechatInfo
            {
                appid = Seed.WechatAppId,
                partnerid = Seed.WechatPartnerId,
                prepayid = order.No,
                package = "Sign=WXPay",
                noncestr = Guid.NewGuid().ToString("N"),
                timestamp = (int)DateTimeOffset.Now.ToUnixTimeSeconds(),
            };
            info.sign = Sign("appid=" + info.appid + "&noncestr=" + info.noncestr + "&package=" + info.package + "&partnerid=" + info.partnerid + "&prepayid=" + info.prepayid + "&timestamp=" + info.timestamp);
            return info;
        }
    }
}
