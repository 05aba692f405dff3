/*
 * Sends the app's account actions and to-do item changes to a remote service and turns the JSON
 * replies into results. Two request styles are used: form-style key/value dictionaries posted
 * through CUrlInterface.PostUrlParams, and typed request objects posted as JSON through
 * CUrlInterfaceV2 with EVersion.v2. Success means err_code equal to ErrCode.sucess for form-style
 * replies and code equal to 0 for JSON replies. The shared CState.userShare ties the calls
 * together: the login methods fill in its uid, token, nickname and head image. Most item methods
 * first check CState.isValid and then read that uid. UpdateData runs each item change on its own
 * thread, and after a successful create it writes the server's list id back into the local User
 * table.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LorroRix.Common;
using LorroRix.EnumClass;
using LorroRix.Helper;
using LorroRix.Model;

namespace LorroRix
{
    /// <summary>
    /// Has no fields of its own; every method reads or writes the static CState, so instances can
    /// be created freely and hold nothing between calls.
    /// </summary>
    class CDBNetV2
    {
        /// <summary>
        /// Registers a mail account through the form-style reg method and returns true only when
        /// the reply parses to a CommRtn whose err_code is the success code; otherwise err holds
        /// the server message, a fixed text for an empty reply, or the exception message.
        /// </summary>
        public bool RegisterMail(string nickName,string mail, string pwd, out string err)
        {
            err = "";
            var dic = new Dictionary<string, string>();
            dic.Add("ver", "pc-test");
            dic.Add("mail", mail);
            // The password is hashed with CMethod.GetMD5 before it is sent, so the plain password
            // never goes into the posted parameters.
            dic.Add("passwd", CMethod.GetMD5(pwd));
            dic.Add("open_type", "mail");
            // A 24-hour pattern keeps the time sortable and unambiguous, for example 2 PM is sent
            // as 14:00:00 rather than 02:00:00.
            dic.Add("client_time", CMethod.GetDateTimeNow().ToString("yyyy-MM-dd HH:mm:ss"));

            string postUrlParams = CUrlInterface.PostUrlParams(EMethod.reg, dic);
            try
            {
                CommRtn ret = JsonConvert.DeserializeObject<CommRtn>(postUrlParams);
                if (ret != null && ret.err_code == (int)ErrCode.sucess)
                {
                    return true;
                }
                else
                {
                    // A null ret means the reply was empty or could not be mapped to CommRtn, so a
                    // fixed message is used because err_msg is not available.
                    err = ret == null ? "服务端返回数据为空,请稍后再试" : ret.err_msg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any deserialization failure is logged under the method name and reported to the
                // caller through err instead of being thrown.
                WriteLog.Write("RegisterMail", ex);
                err = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Older form-style login: it builds the parameter set from userShare, posts it, and on
        /// success stores the returned uid in CState.userShare.myUid, which later validity checks
        /// and requests rely on.
        /// </summary>
        public bool Login(UserOpenShare userShare, out string errtxt)
        {
            errtxt = "";
            var dic = new Dictionary<string, string>();
            CParaLogin userLogin = new CParaLogin();
            userLogin.open_id = userShare.unionid;
            userLogin.client_ver = "pc_3.2.0";
            userLogin.client_ip = CState.RealIp;
            userLogin.action = 1;
            // Uses the first MAC address found, or an empty string when there is none, so a
            // machine without adapters can still log in.
            userLogin.mac_addr = CMethod.GetMacByIPConfig().Count > 0 ? CMethod.GetMacByIPConfig()[0] : "";
            userLogin.mobile = null;
            userLogin.system_info = Environment.OSVersion.ToString();

            // Mail logins send the mail address, the MD5 of the password and login_type 1. Every
            // other open_type sends the third-party ids and profile fields instead.
            if (userShare.open_type == "mail")
            {
                dic.Add("mail", userShare.mail);
                dic.Add("passwd", CMethod.GetMD5(userShare.pwd));
                dic.Add("login_type", "1");
            }
            else
            {
                dic.Add("open_id", userShare.openid);
                dic.Add("open_nick", userShare.nickname);
                dic.Add("sex", userShare.gender);
                dic.Add("unionid", userShare.unionid);
            }
            dic.Add("open_type", userShare.open_type);
            dic.Add("client_ver", "pc_3.2.0");
            dic.Add("client_ip", userLogin.client_ip);
            // The same action value is also set on userLogin; only the dictionary entry is posted.
            dic.Add("action", "1");//1表示登录
            dic.Add("client_time", TimeCov.ToDateTimeStr(CMethod.GetDateTimeNow(), true));
            dic.Add("system_info", userLogin.system_info);
            try
            {
                string postUrlParams = CUrlInterface.PostUrlParams(EMethod.log, dic);
                CParaRetLogin result = JsonConvert.DeserializeObject<CParaRetLogin>(postUrlParams);
                // A null reply or an authority error gets exactly one repeat of the same request
                // with the same parameters. Its result replaces the first one and is not retried
                // again.
                if (result == null || result.err_code == (int)ErrCode.authorityErr)
                {
                    postUrlParams = CUrlInterface.PostUrlParams(EMethod.log, dic);
                    result = JsonConvert.DeserializeObject<CParaRetLogin>(postUrlParams);
                }
                if (result != null && result.err_code == (int)ErrCode.sucess)
                {
                    // The uid is written to the global CState.userShare, not to the userShare
                    // argument, so the session is updated even if the caller passed a separate
                    // object.
                    CState.userShare.myUid = result.uid;
                    return true;
                }
                else
                {
                    // With no parsed reply, a localized "login failed" text is taken from the
                    // language table; otherwise the server's own err_msg is passed through.
                    errtxt = result == null ? CState.clan.GetLanFromEnum(EMulLanguage.tipLoginFailed) : result.err_msg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                WriteLog.Write("login", ex);
                errtxt = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Shared by the form-style test methods: returns true only if ret deserializes to a
        /// CParaReturn with the success err_code. A null reply, a failure code or malformed JSON
        /// all give false.
        /// </summary>
        public bool GetTxtFromUrl(string ret)
        {
            try
            {
                CParaReturn para = JsonConvert.DeserializeObject<CParaReturn>(ret);
                if (para != null && para.err_code == (int)ErrCode.sucess)
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes one item on the server by its listiduid, sending the content checksum and the
        /// item's client update time with it. It returns false without a request when the session
        /// is not valid.
        /// </summary>
        public bool Delete(UserItem item)
        {
            if (!CState.isValid())
                return false;

            // The checksum is the MD5 of the current content, the same way AddItem and GetDicPara
            // compute it, so the server can match the content it holds.
            string checksum = CMethod.GetMD5(item.content);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", CState.userShare.myUid.ToString());
            dic.Add("list_id", item.listiduid);
            dic.Add("client_time", TimeCov.ToDateTimeStr(item.client_update_time, true));
            dic.Add("checksum", checksum);
            dic.Add("client_ver", "pc_3.2.0");
            string ret = CUrlInterface.PostUrlParams(EMethod.del_list, dic);
            CommRtn commRtn = JsonConvert.DeserializeObject<CommRtn>(ret);
            if (commRtn != null && commRtn.err_code == (int)ErrCode.sucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Debug-only trace: when CState.isDebug is set, it fetches the item back from the server
        /// and appends one line to a local text file. The line compares the upload time with the
        /// client, create and update times the server reports.
        /// </summary>
        private void test(string txt,string list_id, DateTime timestamp)
        {
            if (!CState.isDebug)
                return;
            CListOne model;
            // GetListOne sets model to null on any failure, so the null check below skips the
            // write in those cases.
            GetListOne(list_id,out model);
            if (model!=null)
                File.AppendAllText(@"D:\times1.txt", string.Format("{0,10} list_id:{1} 上传时间{2} 获取时间{3}   服务器时间 新建:{4} 修改:{5} \r\n",
                    txt,list_id,TimeCov.ToDateTimeStr(timestamp,true), TimeCov.ToDateTimeStr(model.client_time, true), TimeCov.ToDateTimeStr(model.create_time, true), TimeCov.ToDateTimeStr(model.update_time, true)));
        }

        /// <summary>
        /// 获取条数
        /// </summary>
        public bool GetListCount(DateTime start_time,DateTime end_time, int state, out Dictionary<string, string> dicList)
        {
            // dicList is assigned before the validity check, because an out parameter must be set
            // on every return path.
            dicList = new Dictionary<string, string>();
            if (!CState.isValid())
                return false;


            var dic = new Dictionary<string, string>();
            dic.Add("uid", CState.userShare.myUid.ToString());
            dic.Add("start_time", TimeCov.ToDateTimeStr(start_time, true));
            dic.Add("end_time", TimeCov.ToDateTimeStr(end_time, true));
            dic.Add("state", state.ToString());
            dic.Add("client_ver", "pc_3.2.0");

            CUrlInterface.PostUrlParams(EMethod.query_num, dic);
            return false;
        }

        /// <summary>
        /// 单条
        /// </summary>
        public bool GetListOne(string list_id, out CListOne contentRet)
        {
            // Set first so that every failure path, including an invalid session and a parse
            // exception, leaves the caller with null.
            contentRet = null;
            if (!CState.isValid())
            {
                return false;
            }

            // Starts from the uid and client_ver base parameters; list_id is the only extra key,
            // so adding it cannot collide with an existing key.
            var dic = GetDicPara();
            dic.Add("list_id", list_id);

            string err_msg;
            string postUrlParams = CUrlInterface.PostUrlParams(EMethod.query_list, dic);
            try
            {
                // Every field is read before err_code is examined, so a reply whose fields cannot
                // be read throws and ends up in the catch block, which returns false.
                JObject jobj = JObject.Parse(postUrlParams);
                int err_code = jobj["err_code"].Value<int>();
                err_msg = jobj["err_msg"].Value<string>();
                string content = jobj["content"].Value<string>();
                int state = jobj["state"].Value<int>();

                string create_time = jobj["create_time"].Value<string>();
                string modify_time = jobj["modify_time"].Value<string>();

                string client_time = jobj["client_time"].Value<string>();
                string done_time = jobj["done_time"].Value<string>();
                string stick_time = jobj["stick_time"].Value<string>();

                // Only the success code builds a result. Any other code falls through to return
                // false with contentRet still null.
                switch (err_code)
                {
                    case (int)ErrCode.sucess:
                        DateTime cTime;
                        // TryParse leaves DateTime.MinValue when the text cannot be parsed, so an
                        // empty or malformed create, modify or client time becomes MinValue
                        // instead of an error.
                        DateTime.TryParse(create_time, out cTime);

                        DateTime mTime;
                        DateTime.TryParse(modify_time, out mTime);

                        DateTime cltTime;
                        DateTime.TryParse(client_time, out cltTime);

                        // Done and stick times stay null unless they parse, so "not done" and "not
                        // stuck" are told apart from a real date.
                        DateTime? dTime = null;
                        DateTime dt;
                        if (DateTime.TryParse(done_time, out dt))
                        {
                            dTime = dt;
                        }

                        DateTime? stkTime = null;
                        if (DateTime.TryParse(stick_time, out dt))
                        {
                            stkTime = dt;
                        }

                        // The parsed modify time becomes the constructor argument after create
                        // time. The debug trace above reads it back as update_time.
                        contentRet = new CListOne(list_id, content, state, cTime, mTime, cltTime, dTime, stkTime);

                        return true;
                    default:
                        break;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 批量
        /// </summary>
        public bool GetListMore(DateTime start_time,DateTime end_time, int state, out List<CResultList> list)
        {
            // The list is created before the validity check, so callers always receive a non-null
            // list, empty on any failure.
            list = new List<CResultList>();
            if (!CState.isValid())
            {
                return false;
            }
            var dic = GetDicPara();
            dic.Add("state", state.ToString());
            // Start and end are only added when end_time is a real date, not the CState.dateNull
            // marker.
            if (end_time != CState.dateNull)
            {
                dic.Add("start_time", TimeCov.ToDateTimeStr(start_time, true));
                dic.Add("end_time", TimeCov.ToDateTimeStr(end_time, true));
            }

            // The request actually sent is built by GetLists from the three arguments, with the
            // same start, end and state values.
            string ret = GetLists(start_time, end_time, state);
            try
            {
                RootRtn<List<ModelItem>> result = JsonConvert.DeserializeObject<RootRtn<List<ModelItem>>>(ret);
                if (result != null)
                {
                    if (result.code == 0 && result.data != null)
                    {
                        foreach (var item in result.data)
                        {
                            CResultList model = new CResultList();
                            model.uid = CState.userShare.myUid.ToString();
                            model.list_id = item.list_id;
                            model.content = item.content;
                            // The checksum is recomputed from the received content and stored on
                            // both the wire item and the result model, rather than taken from the
                            // server.
                            model.checksum = item.checksum = CMethod.GetMD5(item.content);
                            // state.Value throws if the server omits state. The catch then returns
                            // false, and any entries added to list before that item stay in it.
                            model.state = item.state.Value;
                            model.client_time = TimeCov.ToDateTime(item.client_time);
                            model.create_time = TimeCov.ToDateTime(item.create_time);
                            model.modify_time = TimeCov.ToDateTime(item.modify_time);
                            model.done_time = TimeCov.ToDateTimeCanNull(item.done_time);
                            model.stick_time = TimeCov.ToDateTimeCanNull(item.stick_time);

                            // A finished item with no done time takes its modify time. For
                            // example, state hasDone with modify_time 2020-01-02 10:00 and no
                            // done_time gets done_time 2020-01-02 10:00.
                            if (model.state == (int)EListStatus.hasDone && !model.done_time.HasValue)
                            {
                                model.done_time = model.modify_time;
                            }

                            list.Add(model);
                        }
                        return true;
                    }
                    else if (result.code == 10703)
                    {
                        // This reply code clears the session: uid 0, empty nickname and disabled.
                        // Later CState.isValid checks therefore see a logged-out user, and the
                        // method returns false.
                        CState.userShare.myUid = 0;
                        CState.userShare.nickname = "";
                        CState.userShare.enabled = false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        public bool GetIsNeedUpdate(ref string urlFile)
        {
            // The update descriptor location comes from the ini file, key UrlUpdate, with a
            // built-in default when the key is missing. The array holds exactly one entry.
            string[] urls = new string[1] { CState.ini.IniReadValue(CString.iniSection, "UrlUpdate", "http://pic.update-host.example/updateJson.txt") };
            var bRet = false;

            for (int i = 0; i < urls.Length; i++)
            {
                var url = urls[i];
                string ret = MyHttpHelper.HttpGet(url);
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    try
                    {
                        JObject jobj = JObject.Parse(ret);
                        string fileName = jobj["fileName"].Value<string>();
                        string ver = jobj["ver"].Value<string>();
                        int verInt = jobj["verInt"].Value<int>();
                        string Url = jobj["url"].Value<string>();
                        string md5 = "";
                        // md5 is optional in the descriptor; when absent it stays empty, and the
                        // same-version check below cannot trigger an update.
                        if (jobj.TryGetValue("md5", out JToken jtToken))
                            md5 = jobj["md5"].Value<string>();

                        // The current version is turned into a number by removing the dots:
                        // "3.2.0" becomes 320. A descriptor with verInt 321 is newer, so urlFile
                        // is set and true is returned.
                        int verCurr = int.Parse("3.2.0".Replace(".", ""));
                        if (verInt > verCurr)
                        {
                            urlFile = Url;
                            bRet = true;
                            break;
                        }
                        else if (verInt == verCurr)
                        {
                            // With equal versions, an update is still offered when the local
                            // executable's MD5 differs from the descriptor's. Both hashes must be
                            // non-empty for that comparison to count.
                            var fileExe = Path.Combine(Environment.CurrentDirectory, "LorroRix.exe");
                            if (!File.Exists(fileExe))
                            {
                                bRet = false;
                            }
                            else
                            {
                                var md5Exe = CMethod.GetMD5HashFormFile(fileExe);
                                if (!string.IsNullOrWhiteSpace(md5) && !string.IsNullOrWhiteSpace(md5Exe) && md5 != md5Exe)
                                {
                                    urlFile = Url;
                                    bRet = true;
                                    break;
                                }
                                else
                                {
                                    bRet = false;
                                }
                            }
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                    catch (System.Exception)
                    {

                    }
                }
            }
            // Stays false for an empty reply, an older version, matching hashes, a missing
            // executable or a descriptor that fails to parse, because exceptions are swallowed. In
            // those cases urlFile is left as passed in.
            return bRet;
        }

        /// <summary>
        /// JSON login: it sends the request built by GetHandleLoginInfo and, on code 0, fills
        /// CState.userShare with token, uid, nickname, avatar URL and VIP days. It then tries to
        /// load the head image.
        /// </summary>
        public bool Login_V2(UserOpenShare userShare, out string errtxt)
        {
            errtxt = "";
            WriteLog.WriteOneDay("准备登录信息", "", 0);
            // GetHandleLoginInfo also resets CState.userShare.headImg to the bundled default
            // picture. The download further down only replaces it when a head image URL is known
            // and the download succeeds.
            var loginInfo = GetHandleLoginInfo(userShare);//获取处理后的登录信息
            string ret = CUrlInterfaceV2.PostUrlJson<RootLogin>(EMethod.login, loginInfo,  EVersion.v2);
            // Only the reply length is logged, 0 for a null reply, so the token in the reply body
            // is not written to the log.
            WriteLog.WriteOneDay("登录返回", string.Format("{0}", ret == null ? 0 : ret.Length), 0);
            try
            {
                RootRtn result = JsonConvert.DeserializeObject<RootRtn>(ret);
                if (result == null)
                {
                    errtxt = "服务端返回数据为空,请稍后再试";
                }
                else if (result.code != 0)
                {
                    errtxt = (string.IsNullOrWhiteSpace(result.msg) ? CState.clan.GetLanFromEnum(EMulLanguage.tipLoginFailed) : result.msg) + ",请稍后再试";
                }
                else
                {
                    // data is held loosely in RootRtn, so it is turned back into text and
                    // deserialized again as DataLoginRtn.
                    DataLoginRtn dlr = JsonConvert.DeserializeObject<DataLoginRtn>(result.data.ToString());
                    if (dlr != null)
                    {
                        CState.userShare.token = dlr.token;
                        CState.userShare.myUid = dlr.uid;
                        // isExpire is always cleared here; expiry is tracked separately through
                        // CheckToken and bTokenVerify.
                        CState.userShare.isExpire = false;//暂时不处理是否过期
                        CState.userShare.nickname = dlr.open_nick;
                        if (!string.IsNullOrWhiteSpace(dlr.head_img_url))
                        {
                            // A blank head_img_url from the server keeps any URL already stored.
                            CState.userShare.url = dlr.head_img_url;
                        }
                        // vip_days makes a second request with the new token, so it must come
                        // after the token is stored above. It yields 0 when that reply is empty.
                        CState.frmViewModelEntity.mVipDays = vip_days();

                        if (!string.IsNullOrWhiteSpace(CState.userShare.url))//设置处理头像
                        {
                            string path = CMethod.GetDocumentPath() + "\\Image";
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            try
                            {
                                // The image is downloaded to a file named after the current time
                                // in the user's Image folder. It is converted to a brush and then
                                // deleted.
                                string path0 = Path.Combine(path, DateTime.Now.ToString("yyyyMMddhhmmss") + ".jpg");
                                if (!File.Exists(path0))
                                {
                                    // WebClientEx is given 6000, matching the six-second note, so
                                    // a slow avatar host is meant to end the wait instead of
                                    // holding up the login.
                                    WebClientEx wc = new WebClientEx(6000);//6秒
                                    wc.DownloadFile(CState.userShare.url, path0);
                                    CState.userShare.headImg = CState.CvtBmpToBsh(new Bitmap(path0));

                                    // A failed download or conversion is swallowed, so the login
                                    // still succeeds with the default head image.
                                    File.Delete(path0);
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }

                        WriteLog.WriteOneDay("登录成功", "", 0);

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog.WriteOneDay("登录异常", ex.Message, 0);
                errtxt = ex.Message;
            }
            // Reached for a null reply, a non-zero code, an exception, or data that deserializes
            // to null; in that last case errtxt stays empty.
            return false;
        }

        /// <summary>
        /// Builds the JSON login request: device fields are common to every login type, and the
        /// data part depends on eTypeLogin.
        /// </summary>
        public RootLogin GetHandleLoginInfo(UserOpenShare userShare)
        {
            RootLogin rl = new RootLogin();
            rl.mac_addr = CMethod.GetMacByIPConfig().Count > 0 ? CMethod.GetMacByIPConfig()[0] : "";
            rl.m_type = "";
            rl.operater_info = "";
            rl.net_info = "";
            rl.system_info = Environment.OSVersion.ToString();

            // open_type is the enum member name as text, for example ETypeLoginNew.mail gives
            // "mail".
            rl.open_type = userShare.eTypeLogin.ToString();
            rl.client_type = "pc";
            rl.client_ver = "pc_3.2.0"; 
            DataLogin dl = new DataLogin();
            // WeChat sends only an authorization code; mail sends the address and password as
            // stored in mlogin. QQ, Facebook and Google send open id, nickname and union id. Other
            // types send an empty data object.
            switch (userShare.eTypeLogin)
            {
                case ETypeLoginNew.weixin:
                    dl.code = userShare.mlogin.code;
                    break;
                case ETypeLoginNew.mail:
                    dl.mail = userShare.mlogin.mail;
                    dl.passwd = userShare.mlogin.passwd;
                    break;
                case ETypeLoginNew.qq:
                case ETypeLoginNew.facebook:
                case ETypeLoginNew.google:
                    dl.open_id = userShare.mlogin.open_id;
                    dl.open_nick = userShare.mlogin.open_nick;
                    dl.union_id = userShare.mlogin.union_id;
                    break;
                default:
                    break;
            }
            rl.data = dl;

            // Resets the global head image to the bundled default before each login, so a later
            // avatar failure never leaves the previous user's picture.
            CState.userShare.headImg = CState.CvtBmpToBsh(Properties.Resources.Nuser);
            return rl;
        }

        /// <summary>
        /// 退出服务器
        /// </summary>
        /// <returns></returns>
        public static string LoginOut()
        {
            // Sends the JSON logout with no body and returns the raw reply text without checking
            // it.
            return CUrlInterfaceV2.PostUrlJson<string>(EMethod.logout, null, EVersion.v2);
        }

        /// <summary>
        /// 定时检测Token是否过期
        /// </summary>
        /// <returns></returns>
        public static bool? CheckToken(out int code)
        {
            // Returns a three-way result: true for a valid token or no reply at all, false for a
            // token reported invalid or a reply without data, null when the reply cannot be read.
            // code carries the reply code whenever one is parsed.
            code = 0;
            string ret = CUrlInterfaceV2.PostUrlJson<string>(EMethod.check_token, null, EVersion.v2);
            try
            {
                // An empty reply is treated as no network: the token counts as valid, and
                // bTokenVerify is set to false to show that no real check took place.
                if (string.IsNullOrWhiteSpace(ret))//没有网络默认是Token验证成功
                {
                    CState.userShare.bTokenVerify = false;
                    return true;
                }
                RootRtn result = JsonConvert.DeserializeObject<RootRtn>(ret);
                if (result != null)
                {
                    code = result.code;
                    if (result.data != null)
                    {
                        var dlr = JsonConvert.DeserializeObject<TokenRtnCheck>(result.data.ToString());
                        if (dlr != null)
                        {
                            // Checked must be exactly the text "1". Any other value, such as "0",
                            // means the server checked the token and rejected it.
                            if (dlr.Checked == "1")//有效
                            {
                                CState.userShare.bTokenVerify = true;
                                return true;
                            }
                            else
                            {
                                // bTokenVerify is true here as well, because the server did
                                // answer; only the return value shows the token is invalid.
                                CState.userShare.bTokenVerify = true;
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached for a null RootRtn, data that deserializes to null, or any exception during
            // parsing.
            return null;
        }

        /// <summary>
        /// 活动
        /// </summary>
        /// <returns></returns>
        public static string activity()
        {
            // Posts the activity request with no body and returns the raw reply for the caller to
            // parse.
            return CUrlInterfaceV2.PostUrlJson<string>(EMethod.activity, null, EVersion.v2);
        }

        /// <summary>
        /// 0：未领取过；1：已领取
        /// </summary>
        /// <returns></returns>
        public static ModelRtnActivityStatus activity_status()
        {
            // The request carries the single value "invite_new" as its parameter.
            var req = new Req<string>("invite_new");
            string ret = CUrlInterfaceV2.PostUrlJson<Req<string>>(EClass.none, EMethod.activity_status, req, EVersion.v2);
            var jobj = JsonConvert.DeserializeObject<RootRtn<ModelRtnActivityStatus>>(ret);
            // The status model is returned only for code 0; a failure code or an empty reply gives
            // null.
            if (jobj != null && jobj.code == 0)
            {
                return jobj.data;
            }
            return null;
        }

        #region 实现方法

        public static string GetLists(DateTime dtStart, DateTime dtEnd, int state)
        {
            // Both times are formatted to seconds in 24-hour form, for example 2021-03-04
            // 15:06:07, and the state filter is sent with them.
            ReqGet req = new ReqGet(dtStart.ToString("yyyy-MM-dd HH:mm:ss"), dtEnd.ToString("yyyy-MM-dd HH:mm:ss"), state);
            return CUrlInterfaceV2.PostUrlJson<ReqGet>(EClass.list, EMethod.get, req, EVersion.v2);
        }
        /// <summary>
        /// 根据list_id数组获取数据
        /// </summary>
        /// <param name="lists"></param>
        /// <returns></returns>
        public static string GetLists(List<string> lists)
        {
            // Overload that asks for specific items by their list_id values and returns the raw
            // reply.
            return CUrlInterfaceV2.PostUrlJson<List<string>>(EClass.list, EMethod.get2, lists, EVersion.v2);
        }


        /// <summary>
        /// 新增 todo
        /// </summary>
        public bool AddItem(UserItem item)
        {
            // Creates one item on the server; it returns false without a request when the session
            // is not valid.
            if (!CState.isValid())
                return false;

            // No list_id is sent, because the server assigns it; modify_time is taken from the
            // client update time.
            ModelItem model = new ModelItem()
            {
                content = item.content,
                checksum = CMethod.GetMD5(item.content),
                create_time = TimeCov.ToDateTimeStr(item.create_time, true),
                modify_time = TimeCov.ToDateTimeStr(item.client_update_time, true),
                done_time = TimeCov.ToDateTimeStr(item.Done_time, true),
                stick_time = TimeCov.ToDateTimeStr(item.Stick_time, true),
                state = item.state,
            };
            string ret = CUrlInterfaceV2.PostUrlJson<ModelItem>(EClass.list, EMethod.create, model, EVersion.v2);
            try
            {
                RootRtn<DataRtnCreate> result = JsonConvert.DeserializeObject<RootRtn<DataRtnCreate>>(ret);
                // Counts as success only when the reply has code 0 and a non-null list_id in data.
                if (result != null && result.code == 0 && result.data != null && result.data.list_id != null)
                {
                    // Both id fields on the item get the new id. UpdateData later writes them to
                    // the local database, and del, done, recover and stick read list_id.
                    item.listiduid = result.data.list_id;
                    item.list_id = item.listiduid;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sends the full item, including times and state, as an update and returns the raw reply
        /// text to the caller.
        /// </summary>
        public string updateItem(UserItem item)
        {
            ModelItem model = new ModelItem()
            {
                list_id = item.list_id,
                content = item.content,
                checksum = CMethod.GetMD5(item.content),
                create_time = TimeCov.ToDateTimeStr(item.create_time, true),
                modify_time = TimeCov.ToDateTimeStr(item.client_update_time, true),
                done_time = TimeCov.ToDateTimeStr(item.Done_time, true),
                stick_time = TimeCov.ToDateTimeStr(item.Stick_time, true),
                state = item.state,
            };
            string ret = CUrlInterfaceV2.PostUrlJson<ModelItem>(EClass.list, EMethod.update, model, EVersion.v2);
            CommRtn result = JsonConvert.DeserializeObject<CommRtn>(ret);
            // The caller receives the raw reply and judges success itself.
            return ret;
        }


        public static string editItem(UserItem item)
        {
            // Lighter than updateItem: only list_id, content and its checksum are sent, so times
            // and state on the server are left as they are.
            ModelItem model = new ModelItem()
            {
                list_id = item.list_id,
                content = item.content,
                checksum = CMethod.GetMD5(item.content)
            };
            string ret = CUrlInterfaceV2.PostUrlJson<ModelItem>(EClass.list, EMethod.edit, model, EVersion.v2);
            CommRtn result = JsonConvert.DeserializeObject<CommRtn>(ret);
            return ret;
        }

        /// <summary>
        /// 删除 todo
        /// </summary>
        public static string del_list(string list_id)
        {
            // del, done and recover all wrap the list_id in Req and return the raw reply, so
            // callers judge success themselves.
            Req<string> req = new Req<string>(list_id);
            string ret = CUrlInterfaceV2.PostUrlJson<Req<string>>(EClass.list, EMethod.del, req, EVersion.v2);
            CommRtn result = JsonConvert.DeserializeObject<CommRtn>(ret);
            return ret;
        }

        public static string done_list(string list_id)
        {
            Req<string> req = new Req<string>(list_id);
            string ret = CUrlInterfaceV2.PostUrlJson<Req<string>>(EClass.list, EMethod.done, req, EVersion.v2);
            CommRtn result = JsonConvert.DeserializeObject<CommRtn>(ret);
            return ret;
        }

        public static string recover_list(string list_id)
        {
            Req<string> req = new Req<string>(list_id);
            string ret = CUrlInterfaceV2.PostUrlJson<Req<string>>(EClass.list, EMethod.recover, req, EVersion.v2);
            CommRtn result = JsonConvert.DeserializeObject<CommRtn>(ret);
            return ret;
        }

        public static string stick_list(string list_id, int state)
        {
            // The second value is the stick flag; UpdateData passes 1 when the item has a stick
            // time and 0 when it does not.
            Req2<string, int> req = new Req2<string, int>(list_id, state);
            string ret = CUrlInterfaceV2.PostUrlJson<Req2<string, int>>(EClass.list, EMethod.stick, req, EVersion.v2);
            CommRtn result = JsonConvert.DeserializeObject<CommRtn>(ret);
            return ret;
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        /// <returns></returns>
        public static List<ProductItem> product_list()
        {
            // Returns the purchasable products: the desktop list, active ones only, with discount
            // products only when the account may buy them. Any failure gives an empty list.
            List<ProductItem> list;
            string ret = CUrlInterfaceV2.GetUrlJson<string>(EClass.none, EMethod.product_list, null, EVersion.v2);
            RootRtn<List<ProductItem>> result;
            try
            {
                // can_buy_discount makes its own request before the product reply is parsed, so
                // this method costs two round trips.
                bool isBuyDiscount = can_buy_discount();
                result = JsonConvert.DeserializeObject<RootRtn<List<ProductItem>>>(ret);
                // Keeps items with is_ios 0 and state 1. Discount items pass only when
                // isBuyDiscount is true. All survivors have state 1, so the order is in effect by
                // amount ascending, for example 12 before 30.
                list = result.data.Where(item => item.is_ios == 0 && item.state == 1 && (item.is_discount == 0 || (isBuyDiscount && item.is_discount == 1))).OrderByDescending(item => item.state).ThenBy(item => item.amount).ToList();
            }
            catch (Exception)
            {
                // Covers a malformed reply and a null result or null data, which throw inside the
                // query above.
                list = new List<ProductItem>();
            }
            return list;
        }

        public static bool can_buy_discount()
        {
            string ret = CUrlInterfaceV2.PostUrlJson<string>(EClass.none, EMethod.can_buy_discount, null, EVersion.v2);
            try
            {
                RootRtn<CanBuyDiscountRtn> result = JsonConvert.DeserializeObject<RootRtn<CanBuyDiscountRtn>>(ret);
                // Only the text "1" in can_pay allows discounts; any other value or a parse
                // failure gives false.
                return result.data.can_pay == "1";
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Places a payment order with whatever request object t the caller passes. The tuple is
        /// (true, prepay id) on code 0, (false, server message) on another code, and (false, empty
        /// string) when the reply is empty.
        /// </summary>
        public static Tuple<bool, string> unified_order<T>(T t)
        {
            string prepayId = string.Empty;
            bool canPay = false;
            string ret = CUrlInterfaceV2.PostUrlJson<T>(EClass.pay, EMethod.unified_order, t, EVersion.v2);
            RootRtn<string> result = JsonConvert.DeserializeObject<RootRtn<string>>(ret);
            if (result != null)
            {
                if (result.code == 0)
                {
                    prepayId = result.data;
                    canPay = true;
                }
                else
                {
                    prepayId = result.msg;
                }
            }
            return new Tuple<bool, string>(canPay, prepayId);
        }

        public static int vip_days()
        {
            string ret = CUrlInterfaceV2.PostUrlJson<string>(EMethod.vip_days, null, EVersion.v2);
            RootRtn<VipDaysRtn> result = JsonConvert.DeserializeObject<RootRtn<VipDaysRtn>>(ret);
            // Gives 0 for an empty reply or missing data, so callers can show the value without
            // null checks.
            return result == null ? 0 : result.data == null ? 0 : result.data.vip_days;
        }


        #endregion 实现方法

        #region 测试方法
        /// <summary>
        /// 验证方法1
        /// </summary>
        public bool Modify2(UserItem item)
        {
            // Form-style modify that sends the item parameters without create_time, which is
            // removed through the listRemove argument of GetDicPara.
            if (!CState.isValid())
                return false;

            // Removing create_time here covers the case where GetDicPara added it because the item
            // has a create time.
            var postUrlParams = GetDicPara(item, new List<string> { @"create_time" });
            string ret = CUrlInterface.PostUrlParams(EMethod.mod_list2, postUrlParams);
            return GetTxtFromUrl(ret);
        }

        /// <summary>
        /// 验证方法1
        /// </summary>
        public bool DoneList2(UserItem item)
        {
            if (!CState.isValid())
                return false;
            // The done and recover test methods post the same full item parameters and differ only
            // in the remote method name.
            var dic = GetDicPara(item);
            string ret = CUrlInterface.PostUrlParams(EMethod.done_list2, dic);
            return GetTxtFromUrl(ret);
        }

        /// <summary>
        /// 验证方法1
        /// </summary>
        public bool Recover2(UserItem item)
        {
            if (!CState.isValid())
                return false;
            var dic = GetDicPara(item);
            string ret = CUrlInterface.PostUrlParams(EMethod.recover_list, dic);
            return GetTxtFromUrl(ret);
        }
        /// <summary>
        /// 验证方法1
        /// </summary>
        public bool StickList(UserItem item)
        {
            if (!CState.isValid())
                return false;
            // cmd_type follows the item's current stick time: "stick" when one is set, "cancel"
            // when it is cleared.
            var typeStr = item.Stick_time.HasValue ? "stick" : "cancel";//取消置顶 cancel 置顶 stick
            var dic = GetDicPara(item);
            dic.Add("cmd_type", typeStr);
            string ret = CUrlInterface.PostUrlParams(EMethod.stick_list, dic);
            return GetTxtFromUrl(ret);
        }

        public bool Batch_add_lists(UserItem item)
        {
            if (!CState.isValid())
                return false;
            return false;
        }

        #endregion 测试方法
        /// <summary>
        /// 获取基础参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetDicPara()
        {
            // Base parameters shared by the form-style calls: the current uid and the client
            // version. A new dictionary is returned each call, so callers may add keys freely.
            var dic = new Dictionary<string, string>();
            dic.Add("uid", CState.userShare.myUid.ToString());
            dic.Add("client_ver", "pc_3.2.0");
            return dic;
        }

        public Dictionary<string, string> GetDicPara(UserItem item, List<string> listRemove = null)
        {
            // Item fields are added on top of the base pair. Dictionary.Add throws on a duplicate
            // key, so callers add only keys not set here, such as cmd_type.
            var dic = GetDicPara();

            dic.Add("state", item.state.ToString());
            dic.Add("client_time", TimeCov.ToDateTimeStr(item.client_update_time, true));
            dic.Add("content", item.content);
            dic.Add("checksum", CMethod.GetMD5(item.content));
            dic.Add("list_id", item.listiduid);
            // create_time, done_time and stick_time are sent only when set; an absent key leaves
            // that field out of the request.
            if (item.create_time != null)
                dic.Add("create_time", TimeCov.ToDateTimeStr(item.create_time, true));

            // The server's own update time is preferred for modify_time; without one, the client
            // update time is sent instead.
            if (item.update_timeNet != null)
                dic.Add("modify_time", TimeCov.ToDateTimeStr(item.update_timeNet, true));
            else
                dic.Add("modify_time", TimeCov.ToDateTimeStr(item.client_update_time, true));

            if (item.Done_time != null)
                dic.Add("done_time", TimeCov.ToDateTimeStr(item.Done_time, true));

            if (item.Stick_time != null)
                dic.Add("stick_time", TimeCov.ToDateTimeStr(item.Stick_time, true));


            // Keys that are not present are skipped. For example, passing create_time for an item
            // without a create time changes nothing.
            if (listRemove != null)
            {
                foreach (var s in listRemove)
                {
                    if (dic.ContainsKey(s))
                    {
                        dic.Remove(s);
                    }
                }
            }

            return dic;
        }

        #region V2

        /// <summary>
        /// 线程做的事情
        /// </summary>
        public void UpdateData(object obj)
        {
            // Thread entry point: sends one item change to the server according to its status. The
            // session is checked again here, because it may have ended before the thread ran.
            if (!CState.isValid())
                return;
            // obj must be a UserItemObj; with anything else the as-cast gives null and reading
            // status throws on this background thread.
            UserItemObj modelObj = obj as UserItemObj;
            switch (modelObj.status)
            {
                case EUpdateStatus.Create:
                    if (AddItem(modelObj.item))
                    {
                        // Single quotes in the id and guid are doubled so that the values stay
                        // inside the quoted SQL literals.
                        var listIdSql = (modelObj.item.listiduid ?? "").Replace("'", "''");
                        var guidSql = (Convert.ToString(modelObj.item.guid) ?? "").Replace("'", "''");
                        var strSql = $@"update [User] set list_iduid='{listIdSql}',list_id='{listIdSql}' where guid='{guidSql}'";
                        // The local row is found by guid, because a newly created item had no
                        // server list id until AddItem set it.
                        CDB.HandleDB(strSql, true);
                    }
                    break;
                case EUpdateStatus.Modify:
                    // For these statuses the server reply is not used, so a failed request leaves
                    // the local data unchanged and is not reported.
                    updateItem(modelObj.item);
                    break;
                case EUpdateStatus.Del:
                    del_list(modelObj.item.list_id);
                    break;
                case EUpdateStatus.Done:
                    done_list(modelObj.item.list_id);
                    break;
                case EUpdateStatus.Recover:
                    recover_list(modelObj.item.list_id);
                    break;
                case EUpdateStatus.Stick:
                    // The stick flag is derived from the item at the moment the thread runs, not
                    // when the change was queued.
                    stick_list(modelObj.item.list_id, modelObj.item.Stick_time.HasValue ? 1 : 0);
                    break;
                default:
                    break;
            }
        }
        public void UpdateData(UserItem item, EUpdateStatus status)
        {
            if (!CState.isValid())
                return;
            // The item and its status are packed together, because a thread start accepts a single
            // object argument.
            UserItemObj modelObj = new UserItemObj();
            modelObj.item = item;
            modelObj.status = status;
            // Each call starts its own thread and returns at once. Two calls for the same item are
            // not ordered against each other, so a create can still be running when a later change
            // starts.
            Thread th1 = new Thread(UpdateData);
            th1.Start(modelObj);
        }


        /// <summary>
        /// 线程做的事情
        /// </summary>
        public void UpdateTag(object obj)
        {
            if (!CState.isValid())
                return;
        }
        public void UpdateTag(ModelTag item, EUpdateStatus status)
        {
            if (!CState.isValid())
                return;
        }
        #endregion
    }
}
