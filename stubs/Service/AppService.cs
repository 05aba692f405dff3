// Stand-in for the app service: accounts (mail register and login, login by a provider's id,
// tokens, logout, binding another provider), a per-user store of tasks, plans, boards, tags and
// board order, the product list and discount answer, orders and activity status. The v1 form
// calls check the sign as CUrlInterface computes it; the v2 calls check the token header.
// Billing is not rebuilt: an order is never paid, so VIP days stay 0 unless a test's own call
// (GrantVipDays) sets them.
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace StubService
{
    public class Account
    {
        public long Uid;
        public string Nick = "";
        public string Mail;
        /// <summary>
        /// As the client sends it: the MD5 of the password.
        /// </summary>
        public string Passwd;
        /// <summary>
        /// Sign-in provider (qq, weixin, facebook, google) to the user's id there.
        /// </summary>
        public Dictionary<string, string> Providers = new Dictionary<string, string>();
        public int VipDays;
        /// <summary>
        /// Kind (list, plan, board, tag) to id to record.
        /// </summary>
        public Dictionary<string, Dictionary<string, JsonObject>> Store = new Dictionary<string, Dictionary<string, JsonObject>>();
        public JsonObject BoardSort;
    }

    public partial class Service
    {
        public const string AppKey = "YOUR_APP_KEY";
        public const string AppSecret = "YOUR_APP_SECRET";

        readonly List<Account> users = new List<Account>();
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        public readonly List<JsonObject> Orders = new List<JsonObject>();

        static readonly Dictionary<string, string> idNames = new Dictionary<string, string>
        {
            { "list", "list_id" }, { "plan", "plan_id" }, { "board", "board_id" }, { "tag", "tag_id" },
        };

        /// <summary>
        /// What is sold, as the service lists it, amounts in cents.
        /// </summary>
        static readonly string products = @"[
            { ""product_id"": ""vip_year"", ""product_name"": ""365 days"", ""amount_ori"": 2400, ""amount"": 1200, ""days"": 365, ""state"": 1, ""detail"": """", ""is_ios"": 0, ""is_discount"": 0 },
            { ""product_id"": ""vip_month"", ""product_name"": ""30 days"", ""amount_ori"": 300, ""amount"": 300, ""days"": 30, ""state"": 1, ""detail"": """", ""is_ios"": 0, ""is_discount"": 0 },
            { ""product_id"": ""vip_year_offer"", ""product_name"": ""365 days, first purchase"", ""amount_ori"": 2400, ""amount"": 600, ""days"": 365, ""state"": 1, ""detail"": """", ""is_ios"": 0, ""is_discount"": 1 },
            { ""product_id"": ""vip_ios"", ""product_name"": ""365 days (iOS)"", ""amount_ori"": 2400, ""amount"": 1800, ""days"": 365, ""state"": 1, ""detail"": """", ""is_ios"": 1, ""is_discount"": 0 },
            { ""product_id"": ""vip_old"", ""product_name"": ""90 days"", ""amount_ori"": 900, ""amount"": 900, ""days"": 90, ""state"": 0, ""detail"": """", ""is_ios"": 0, ""is_discount"": 0 }
        ]";

        static readonly Dictionary<string, string> activities = new Dictionary<string, string>
        {
            { "invite_new", "Invite friends: 6 friends who open your link give you 365 days of sync." },
        };

        /// <summary>
        /// A 1x1 white PNG: the order's payment code, which no one can pay here.
        /// </summary>
        const string orderImage = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC";

        public void GrantVipDays(long uid, int days)
        {
            lock (users) users.First(u => u.Uid == uid).VipDays = days;
        }

        public void ExpireToken(string token)
        {
            lock (users) tokens.Remove(token);
        }

        static string Md5Upper(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        static string Rtn(int code, string msg, JsonNode data = null) =>
            new JsonObject { ["code"] = code, ["msg"] = msg, ["data"] = data }.ToJsonString();

        /// <summary>
        /// The v1 signed form calls: of them the program makes only reg.
        /// </summary>
        string HandleForm(string path, string rawQuery)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(rawQuery);
            var keys = query.AllKeys.Where(k => k != "sign").OrderBy(k => k, StringComparer.InvariantCulture);
            string signed = AppSecret + string.Join("&", keys.Select(k => k + "=" + query[k]));
            if (query["appKey"] != AppKey || Md5Upper(signed) != query["sign"])
                return new JsonObject { ["err_code"] = 401, ["err_msg"] = "sign error" }.ToJsonString();
            if (!path.EndsWith("/reg"))
                return null;
            string mail = query["mail"];
            if (string.IsNullOrWhiteSpace(mail) || users.Any(u => u.Mail == mail))
                return new JsonObject { ["err_code"] = 1002, ["err_msg"] = "邮箱已经被注册,请直接登錄或更换邮箱" }.ToJsonString();
            users.Add(new Account { Uid = 10001 + users.Count, Mail = mail, Passwd = query["passwd"], Nick = mail.Split('@')[0] });
            return new JsonObject { ["err_code"] = 0, ["err_msg"] = "" }.ToJsonString();
        }

        /// <summary>
        /// The v2 JSON calls: .../v2/METHOD or .../v2/CLASS/METHOD.
        /// </summary>
        string HandleJson(string path, string body, string token)
        {
            int v2 = path.IndexOf("/v2/", StringComparison.Ordinal);
            if (v2 < 0)
                return null;
            string[] parts = path.Substring(v2 + 4).Split('/');
            JsonObject req = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
            if (parts[0] == "login")
                return Login(req);
            Account user;
            if (token == null || !tokens.TryGetValue(token, out user))
                return Rtn(10703, "token expired", parts[0] == "check_token" ? new JsonObject { ["checked"] = "0" } : null);
            switch (string.Join("/", parts))
            {
                case "logout":
                    tokens.Remove(token);
                    return Rtn(0, "");
                case "check_token":
                    return Rtn(0, "", new JsonObject { ["checked"] = "1" });
                case "vip_days":
                    return Rtn(0, "", new JsonObject { ["vip_days"] = user.VipDays });
                case "product_list":
                    return Rtn(0, "", JsonNode.Parse(products));
                case "can_buy_discount":
                    return Rtn(0, "", new JsonObject { ["can_pay"] = user.VipDays == 0 ? "1" : "0" });
                case "pay/unified_order":
                    return Order(user, req);
                case "activity_status":
                    string name = (string)req["data"] ?? "";
                    return activities.ContainsKey(name) ? Rtn(0, "", new JsonObject { ["activity_desc"] = activities[name] }) : Rtn(1, "no such activity");
                case "board/updateboardsort":
                    user.BoardSort = req;
                    return Rtn(0, "");
                case "board/queryboardsort":
                    return Rtn(0, "", user.BoardSort?.DeepClone());
                case "login_auth/bind":
                    return Bind(user, req);
            }
            if (parts.Length == 2 && idNames.ContainsKey(parts[0]))
                return Records(user, parts[0], parts[1], req);
            return null;
        }

        string Login(JsonObject req)
        {
            string type = (string)req["open_type"] ?? "";
            JsonObject data = req["data"] as JsonObject ?? new JsonObject();
            Account user;
            if (type == "mail")
            {
                user = users.FirstOrDefault(u => u.Mail != null && u.Mail == (string)data["mail"]);
                if (user == null || user.Passwd != (string)data["passwd"])
                    return Rtn(10102, "邮箱或密码错误");
            }
            else if (type == "qq" || type == "weixin" || type == "facebook" || type == "google")
            {
                string id = (string)data["open_id"] ?? (string)data["code"];
                if (string.IsNullOrWhiteSpace(id))
                    return Rtn(10101, "登录信息不完整");
                user = users.FirstOrDefault(u => u.Providers.TryGetValue(type, out string bound) && bound == id);
                if (user == null)
                {
                    user = new Account { Uid = 10001 + users.Count, Nick = (string)data["open_nick"] ?? "" };
                    user.Providers[type] = id;
                    users.Add(user);
                }
            }
            else
                return Rtn(10100, "不支持的登录方式");
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = user;
            return Rtn(0, "", new JsonObject
            {
                ["uid"] = user.Uid, ["open_nick"] = user.Nick, ["token"] = token,
                ["login_type"] = type == "weixin" ? 5 : 2, ["head_img_url"] = "",
            });
        }

        string Bind(Account user, JsonObject req)
        {
            string type = (string)req["open_type"] ?? "";
            JsonObject data = req["data"] as JsonObject ?? new JsonObject();
            string id = (string)data["open_id"] ?? (string)data["code"];
            if (string.IsNullOrWhiteSpace(id) || type == "mail" || type == "none")
                return Rtn(10101, "登录信息不完整");
            if (users.Any(u => u != user && u.Providers.TryGetValue(type, out string bound) && bound == id))
                return Rtn(10801, "该账号已绑定其他用户");
            user.Providers[type] = id;
            return Rtn(0, "");
        }

        string Order(Account user, JsonObject req)
        {
            string productId = (string)req["product_id"];
            JsonNode product = JsonNode.Parse(products).AsArray().FirstOrDefault(p => (string)p["product_id"] == productId && (int)p["state"] == 1);
            if (product == null)
                return Rtn(20001, "商品不存在");
            if ((int)product["is_discount"] == 1 && user.VipDays != 0)
                return Rtn(20002, "不满足限时优惠条件");
            string tradeNo = DateTime.Now.ToString("yyyyMMddHHmmss") + Orders.Count;
            Orders.Add(new JsonObject { ["out_trade_no"] = tradeNo, ["uid"] = user.Uid, ["product_id"] = productId, ["state"] = "unpaid" });
            return Rtn(0, "", orderImage);
        }

        string Records(Account user, string kind, string method, JsonObject req)
        {
            if (!user.Store.TryGetValue(kind, out var records))
                user.Store[kind] = records = new Dictionary<string, JsonObject>();
            if (method == "getlist")
                return Rtn(0, "", new JsonArray(records.Values.Select(r => r.DeepClone()).ToArray()));
            string id = (string)req[idNames[kind]];
            if (string.IsNullOrWhiteSpace(id))
                return Rtn(1, "missing " + idNames[kind]);
            switch (method)
            {
                case "create":
                case "update":
                    records[id] = req;
                    break;
                case "del":
                    req["state"] = 2;
                    records[id] = req;
                    break;
                default:
                    return null;
            }
            return Rtn(0, "", new JsonObject { [idNames[kind]] = id });
        }
    }
}
