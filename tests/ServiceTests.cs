/*
 * Tests LorroRix's network calls against the StubService Service, and in a second class the local
 * store's rules for plans, SQL text and board filters. xUnit creates a new ServiceTests object for
 * each test, so each test starts its own service on a free loopback port through Stubs (defined in
 * YInfoTests.cs), writes its address into the UrlV1, UrlApp and UrlUpdate settings and replaces
 * CState.userShare. Dispose closes the listener afterwards. Most tests register a mail user and
 * sign in first, which stores the token and uid in CState.userShare that the later calls send. The
 * service keeps its users only in memory, so nothing carries from one test to the next.
 */
using LorroRix;
using LorroRix.Common;
using LorroRix.EnumClass;
using LorroRix.Helper;
using LorroRix.Model;
using Newtonsoft.Json.Linq;
using StubService;
using System.Reflection;
using Xunit;

namespace Tests
{
    // The service calls against the stand-in. Login_V2 itself cannot run here: before it sends
    // anything it turns a bitmap into a WPF brush (GetHandleLoginInfo), and WPF does not load on
    // Linux. The tests sign in with the same v2 call that it makes.
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// A new service per test object, so every test begins with no users, orders or stored
        /// items.
        /// </summary>
        readonly Service service = Stubs.StartService();

        public ServiceTests()
        {
            string url = service.BaseUrl.TrimEnd('/');
            CState.ini.IniWriteValue(CString.iniSection, "UrlV1", url);
            CState.ini.IniWriteValue(CString.iniSection, "UrlApp", url);
            CState.ini.IniWriteValue(CString.iniSection, "UrlUpdate", url + "/updateJson.txt");
            // A new object, so no token or uid from an earlier test is sent.
            CState.userShare = new UserOpenShare(false);
        }

        public void Dispose() => service.Dispose();

        // What Login_V2 sends and keeps.
        static JObject SignIn(string openType, DataLogin data)
        {
            var login = new RootLogin { open_type = openType, client_type = "pc", client_ver = "pc_3.2.0", data = data };
            JObject ret = JObject.Parse(CUrlInterfaceV2.PostUrlJson(EMethod.login, login, EVersion.v2));
            // Code 0 means the sign-in worked; only then are the token and uid kept for later
            // calls.
            if ((int)ret["code"] == 0)
            {
                CState.userShare.token = (string)ret["data"]["token"];
                CState.userShare.myUid = (long)ret["data"]["uid"];
            }
            return ret;
        }

        static void RegisterAndSignIn(string mail)
        {
            string err;
            // RegisterMail takes the plain password while sign-in sends its MD5, so the service
            // compares the hash; err becomes the assertion message on failure.
            Assert.True(new CDBNetV2().RegisterMail("nick", mail, "secret1", out err), err);
            Assert.Equal(0, (int)SignIn("mail", new DataLogin { mail = mail, passwd = CMethod.GetMD5("secret1") })["code"]);
        }

        [Fact]
        public void RegisterThenSignInByMail()
        {
            RegisterAndSignIn("a@b.example");
            Assert.NotEmpty(CState.userShare.token);
            Assert.True(CState.userShare.myUid > 0);

            string err;
            // A second registration of the same address fails with a message, and a wrong password
            // gives code 10102.
            Assert.False(new CDBNetV2().RegisterMail("nick", "a@b.example", "secret1", out err));
            Assert.Contains("已经被注册", err);
            Assert.Equal(10102, (int)SignIn("mail", new DataLogin { mail = "a@b.example", passwd = CMethod.GetMD5("wrong1") })["code"]);
        }

        [Fact]
        public void AChangedSignedParameterIsRefused()
        {
            var dic = new Dictionary<string, string> { { "mail", "c@d.example" }, { "passwd", CMethod.GetMD5("secret1") } };
            // The built URL carries a sign query parameter, which sends the request down the
            // service's form path that checks the signature.
            string url = CUrlInterface.GetUrlParams(EVersion.none, EClass.none, EMethod.reg, dic);
            // "%40" is the encoded '@'; changing the address after signing gives err_code 401,
            // while the unchanged URL gives 0.
            Assert.Equal(401, (int)JObject.Parse(MyHttpHelper.HttpPost(url.Replace("c%40d.example", "e%40d.example")))["err_code"]);
            Assert.Equal(0, (int)JObject.Parse(MyHttpHelper.HttpPost(url))["err_code"]);
        }

        [Fact]
        public void CheckTokenIsValidUntilTheTokenExpires()
        {
            RegisterAndSignIn("e@f.example");
            int code;
            // The token is valid straight after sign-in; once the service expires it, CheckToken
            // is false with code 10703.
            Assert.True(CDBNetV2.CheckToken(out code));
            service.ExpireToken(CState.userShare.token);
            Assert.False(CDBNetV2.CheckToken(out code));
            Assert.Equal(10703, code);
        }

        [Fact]
        public void VipDaysProductsAndOrders()
        {
            RegisterAndSignIn("g@h.example");
            Assert.Equal(0, CDBNetV2.vip_days());
            // A user without VIP days may buy the offer; none buys iOS-only or withdrawn products.
            Assert.Equal(new[] { "vip_month", "vip_year_offer", "vip_year" }, CDBNetV2.product_list().Select(p => p.product_id));

            // Ordering alone grants no VIP days; Item2 is base64 text whose first four bytes are
            // the PNG signature.
            var order = CDBNetV2.unified_order(new { product_id = "vip_year", trade_type = "NATIVE" });
            Assert.True(order.Item1);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Convert.FromBase64String(order.Item2).Take(4));
            Assert.Equal(0, CDBNetV2.vip_days());
            // An unknown product gives false with the service's message instead of an image.
            Assert.Equal(Tuple.Create(false, "商品不存在"), CDBNetV2.unified_order(new { product_id = "none", trade_type = "NATIVE" }));

            service.GrantVipDays(CState.userShare.myUid, 30);
            Assert.Equal(30, CDBNetV2.vip_days());
            // After VIP days are granted, vip_year_offer drops out of the list.
            Assert.Equal(new[] { "vip_month", "vip_year" }, CDBNetV2.product_list().Select(p => p.product_id));
        }

        [Fact]
        public void OnlyAUserWithVipDaysIsSynced()
        {
            RegisterAndSignIn("s@t.example");
            // mVipDays is set from the server's count before each IsSyncPaid check, and SyncData
            // is refused while the user has none.
            CState.frmViewModelEntity.mVipDays = CDBNetV2.vip_days();
            Assert.False(CDBNetV3.IsSyncPaid());
            Assert.False(new CDBNetV3().SyncData());
            service.GrantVipDays(CState.userShare.myUid, 30);
            CState.frmViewModelEntity.mVipDays = CDBNetV2.vip_days();
            Assert.True(CDBNetV3.IsSyncPaid());
        }

        [Fact]
        public void ActivityStatusGivesTheActivityText()
        {
            RegisterAndSignIn("i@j.example");
            Assert.False(string.IsNullOrWhiteSpace(CDBNetV2.activity_status().activity_desc));
        }

        [Fact]
        public void LoginAuthBindRefusesAnIdBoundToAnotherUser()
        {
            var qq = new RootLogin { open_type = "qq", data = new DataLogin { open_id = "qq-1", open_nick = "q" } };
            RegisterAndSignIn("k@l.example");
            // The first user binds the qq id, and a later qq sign-in with that id returns the same
            // uid.
            Assert.Equal(0, CDBNetV3.LoginAuthBind(qq).code);
            long first = CState.userShare.myUid;
            Assert.Equal(first, (long)SignIn("qq", new DataLogin { open_id = "qq-1" })["data"]["uid"]);

            RegisterAndSignIn("m@n.example");
            // The same id bound by a second user is refused with a non-zero code and a message.
            CommRtnOther refused = CDBNetV3.LoginAuthBind(qq);
            Assert.NotEqual(0, refused.code);
            Assert.False(string.IsNullOrWhiteSpace(refused.msg));
        }

        [Fact]
        public void WhatIsSentComesBackInTheSyncsReads()
        {
            RegisterAndSignIn("o@p.example");
            DateTime modified = new DateTime(2024, 1, 5, 13, 45, 30);
            var list = new ModelList { list_id = "pc_list_1", content = "buy 'milk'", state = 1, create_timeEx = modified, modify_timeEx = modified, done_timeEx = modified, tag_list = new List<string> { "t1" } };
            var plan = new ModelPlan { plan_id = "pc_plan_1", plan_name = "run", plan_type = 2, plan_rule = "1,3", state = 1, modify_timeEx = modified };
            var board = new ModelBoard { board_id = "pc_board_1", board_name = "Work", board_filter_rule = "{}", state = 1, modify_timeEx = modified };
            var net = new CDBNetV3();
            // The Update calls only queue changes; SendQueued sends them and returns true once
            // they are accepted.
            net.UpdateList(new ModelListObj { item = list, status = EUpdateStatus.Create });
            net.UpdatePlan(plan, EUpdateStatus.Create);
            net.UpdateBoard(new ModelBoardObj { item = board, status = EUpdateStatus.Create });
            Assert.True(CDBNetV3.SendQueued());

            // GetAll reads back every stored item of a class, keyed by id.
            ModelList l = CDBNetV3.GetAll<ModelList>(EClass.list)["pc_list_1"];
            // The quote in the content and both times must come back unchanged.
            Assert.Equal(("buy 'milk'", 1, modified, modified), (l.content, l.state, l.modify_timeEx.Value, l.done_timeEx.Value));
            Assert.Equal(new List<string> { "t1" }, l.tag_list);
            ModelPlan p = CDBNetV3.GetAll<ModelPlan>(EClass.plan)["pc_plan_1"];
            Assert.Equal(("run", 2, "1,3"), (p.plan_name, p.plan_type, p.plan_rule));
            Assert.Equal("Work", CDBNetV3.GetAll<ModelBoard>(EClass.board)["pc_board_1"].board_name);

            net.UpdatePlan(plan, EUpdateStatus.Del);
            Assert.True(CDBNetV3.SendQueued());
            // Deleting a plan keeps it on the service with state 2 rather than removing it.
            Assert.Equal(2, CDBNetV3.GetAll<ModelPlan>(EClass.plan)["pc_plan_1"].state);
        }

        [Fact]
        public void AnExpiredTokenSignsTheUserOut()
        {
            RegisterAndSignIn("q@r.example");
            CState.userShare.enabled = true;
            service.ExpireToken(CState.userShare.token);
            // With the token expired the read gives null and signs the user out: uid back to 0 and
            // enabled false.
            Assert.Null(CDBNetV3.GetAll<ModelTag>(EClass.tag));
            Assert.Equal(0, CState.userShare.myUid);
            Assert.False(CState.userShare.enabled);
        }

        [Fact]
        public void UpdateIsNeededForANewerVersionOrAnotherBuild()
        {
            // The stub serves this file at the UrlUpdate address set in the constructor.
            string file = Path.GetTempFileName();
            service.UpdateFile = file;
            // An empty MD5 would make every case look like another build, so the exe must be found
            // first.
            string exeMd5 = CMethod.GetMD5HashFormFile(Path.Combine(Environment.CurrentDirectory, "LorroRix.exe"));
            Assert.NotEqual("", exeMd5);
            bool Check(int verInt, string md5)
            {
                File.WriteAllText(file, new JObject { ["fileName"] = "LorroRix.zip", ["ver"] = "x", ["verInt"] = verInt, ["url"] = "http://u.example/f.zip", ["md5"] = md5 }.ToString());
                string url = "";
                bool need = new CDBNetV2().GetIsNeedUpdate(ref url);
                // The download address is only set when an update is needed; otherwise url stays
                // empty.
                Assert.Equal(need ? "http://u.example/f.zip" : "", url);
                return need;
            }
            // The cases treat 320 as the installed version: 321 is always an update, 320 is one
            // only when the MD5 differs, and 319 never is.
            Assert.True(Check(321, exeMd5));
            Assert.True(Check(320, "0123"));
            Assert.False(Check(320, exeMd5));
            Assert.False(Check(319, "0123"));
        }
    }

    public class StoreRuleTests
    {
        [Fact]
        public void PlansAreDueByTheirRule()
        {
            DateTime today = DateTime.Now.Date;
            // Monday to Sunday become 1 to 7, with Sunday moved from 0 to 7.
            int dow = today.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)today.DayOfWeek;
            bool Due(int type, string rule, DateTime? done = null) =>
                new CDBV3().GetIsPlanNeedCreateList(new ModelPlan { plan_type = type, plan_rule = rule, plan_create_note_time = done });

            // Type 1 is daily: due when no task was made yet or the last one was made before
            // today.
            Assert.True(Due(1, ""));
            Assert.False(Due(1, "", today.AddHours(1)));
            Assert.True(Due(1, "", today.AddDays(-1)));
            Assert.True(Due(2, dow.ToString()));
            // dow % 7 + 1 is tomorrow's number, for example Sunday 7 gives 1, so it never matches
            // today.
            Assert.False(Due(2, (dow % 7 + 1).ToString()));
            // Type 3 lists days of the month; 40 matches no date but does not stop today's day
            // from matching.
            Assert.True(Due(3, "40," + today.Day));
            // today.Day % 28 + 1 never equals today: day 28 gives 1 and day 31 gives 4.
            Assert.False(Due(3, (today.Day % 28 + 1).ToString()));
            // Type 4 lists MMdd dates, for example "0105"; a plan whose task was made today is not
            // due again.
            Assert.True(Due(4, today.ToString("MMdd")));
            Assert.False(Due(4, today.AddDays(1).ToString("MMdd") + ",315"));
            Assert.False(Due(4, today.ToString("MMdd"), today));
        }

        [Fact]
        public void ATasksTextWithBracesIsSavedAsWritten()
        {
            // GetInsertSql is not public, so it is called through reflection.
            MethodInfo insert = typeof(CDBV3).GetMethod("GetInsertSql", BindingFlags.NonPublic | BindingFlags.Instance);
            var task = new ModelList { list_id = "l1", content = "a {0} {{b}} it's", tag_list = new List<string> { "{t}" } };
            string sql = (string)insert.Invoke(new CDBV3(), new object[] { task });
            // The expected text keeps {0} and {{b}} as written and doubles the apostrophe.
            Assert.Contains("'a {0} {{b}} it''s'", sql);
            // Tags are stored as JSON array text inside quotes.
            Assert.Contains("'[\"{t}\"]'", sql);
        }

        [Fact]
        public void GetPairWritesEachTypeAsSql()
        {
            // Strings are quoted with apostrophes doubled, null strings become '', booleans 1 or
            // 0, null dates NULL and dates sit between # signs.
            Assert.Equal(" content='it''s' ", CDBNew.GetPair("content", "it's"));
            Assert.Equal(" content='' ", CDBNew.GetPair("content", (string)null));
            Assert.Equal(" state=2 ", CDBNew.GetPair("state", 2));
            Assert.Equal(" uid=12345678901 ", CDBNew.GetPair("uid", 12345678901L));
            Assert.Equal(" Hide=1 ", CDBNew.GetPair("Hide", true));
            Assert.Equal(" done_time=NULL ", CDBNew.GetPair("done_time", (DateTime?)null));
            Assert.Equal(" done_time=#2024-01-05 13:45:30# ", CDBNew.GetPair("done_time", (DateTime?)new DateTime(2024, 1, 5, 13, 45, 30)));
        }

        [Fact]
        public void BoardFilterRuleRoundTrips()
        {
            var board = new ModelBoard();
            // A new board's rule has contain_list ["1"] before anything is set.
            Assert.Equal(new List<string> { "1" }, board.board_filter_rule_TagList.contain_list);
            board.board_filter_rule_TagList = new Cboard_filter_rule(new List<string> { "t1", CState.allTag }, new List<string> { "1", "2" });
            Cboard_filter_rule rule = board.board_filter_rule_TagList;
            Assert.Equal(new List<string> { "t1", CState.allTag }, rule.contain_tag);
            Assert.Equal(new List<string> { "1", "2" }, rule.contain_list);
            // Rule text that is not JSON gives a rule with no tags instead of throwing.
            board.board_filter_rule = "not json";
            Assert.Empty(board.board_filter_rule_TagList.contain_tag);
        }

        [Fact]
        public void ABoardsRuleChoosesTasksByTag()
        {
            ModelList Task(params string[] tags) => new ModelList { tag_list = tags.ToList() };
            var rule = new Cboard_filter_rule(new List<string> { "t1", CState.noTag }, CState.contain_listDefault);
            // A task matches when it has any listed tag; noTag matches a task with no tags at all.
            Assert.True(rule.IsMatch(Task("t2", "t1")));
            Assert.True(rule.IsMatch(Task()));
            Assert.False(rule.IsMatch(Task("t2")));
            rule.except_tag = new List<string> { "t3" };
            // An excluded tag rules the task out even when it also has an included tag.
            Assert.False(rule.IsMatch(Task("t1", "t3")));
            // allTag matches a task with any tag, while a task with no tags fails a rule without
            // noTag; a null contain_list is accepted.
            Assert.True(new Cboard_filter_rule(new List<string> { CState.allTag }, null).IsMatch(Task("t2")));
            Assert.False(new Cboard_filter_rule(new List<string> { "t1" }, null).IsMatch(Task()));
        }
    }
}
