/*
 * Wraps the calls to the list-sync web service: registering, logging in, reading lists and pushing
 * each item change. Most list calls build a string dictionary (GetDicPara adds uid and client
 * version, and its item overload adds the item's fields and an MD5 checksum of the content). They
 * pass it to CUrlInterface and read err_code from the JSON reply, where ErrCode.sucess is the only
 * code treated as success. These calls check CState.isValid() first and send
 * CState.userShare.myUid, which Login sets from the server's answer. UpdateData(item, status) runs
 * each change on a new thread chained to the one before. The object overload dispatches on the
 * status to Create2, Modify2, Delete and the rest.
 */
using System.Data;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using LorroRix.Common;
using LorroRix.Model;
using System.Collections.Generic;
using System.IO;
using LorroRix.Helper;
namespace LorroRix
{
    internal class CDBNet
    {
        #region 帮助方法
        /// <summary>
        /// Returns the UTF-8 body only for a 200 OK response. A URL that does not give an
        /// HttpWebRequest, a failed request or any other status all give an empty string, so an
        /// empty body and a failure look the same to the caller.
        /// </summary>
        internal string HttpGet(string url)
        {
            string result = String.Empty;
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;

            if (req == null) return result;
            req.Method = "GET";
            HttpWebResponse rsp = null;
            try
            {
                // GetResponse throws for error statuses such as 404 or 500, so those end here with
                // the empty result and are not logged.
                rsp = req.GetResponse() as HttpWebResponse;
            }
            catch (Exception)
            {
                return result;
            }
            if (rsp != null)
            {
                try
                {
                    if (rsp.StatusCode == HttpStatusCode.OK)                      //请求成功，开始输出
                    {

                        Stream stream = rsp.GetResponseStream();      //从返回结果中取响应数据流并放入流读取类中
                        StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                        result = streamReader.ReadToEnd();                                //读取刚放入StreamReader中的数据
                    }

                }
                catch (WebException oe)
                {
                    // Only errors raised while reading a response that did arrive are logged here.
                    WriteLog.Write("httpget" + url, oe);
                }
                finally
                {
                    // Closing in finally releases the connection whether or not reading the body
                    // succeeded.
                    rsp.Close();
                }
            }
            return result;
        }


        /// <summary>
        /// Sends content as the body unchanged, so it must already be form-encoded, e.g.
        /// "a=1&amp;b=2". ContentLength is the UTF-8 byte count, not the character count: "名=1" is
        /// 5 bytes, 3 for the character and 2 for "=1".
        /// </summary>
        internal string HttpPost(string url, string content)
        {
            string result = String.Empty;
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;

            if (req == null) return result;

            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
            byte[] paramBytes = Encoding.UTF8.GetBytes(content);
            req.ContentLength = paramBytes.Length;

            // Opening and writing the request stream is not inside a try, so a connection error at
            // this point goes to the caller instead of producing an empty string.
            using (Stream stream = req.GetRequestStream())
            {
                stream.Write(paramBytes, 0, paramBytes.Length);
            }

            HttpWebResponse rsp = null;

            try
            {
                // As in HttpGet, an exception here leaves rsp null and the method returns the
                // empty string.
                rsp = req.GetResponse() as HttpWebResponse;
            }
            catch (Exception)
            {

            }

            if (rsp != null)
            {
                try
                {
                    if (rsp.StatusCode == HttpStatusCode.OK)                      //请求成功，开始输出
                    {

                        Stream stream = rsp.GetResponseStream();      //从返回结果中取响应数据流并放入流读取类中
                        StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                        result = streamReader.ReadToEnd();                                //读取刚放入StreamReader中的数据
                    }

                }
                catch (Exception ee)
                {
                    WriteLog.Write("httppost" + url, ee);
                }
                finally
                {
                    rsp.Close();
                }
            }
            return result;
        }

        internal JObject ConvertJObject(string strJson)
        {
            // JObject.Parse throws on text that is not a JSON object, including the empty string
            // the HTTP helpers return on failure.
            return JObject.Parse(strJson);
        }
        #endregion

        #region 网站相关


        //注册  错误码：1002,1004,1005,1006,1007，1012
        //邮箱:只能是字符、数字、字符, 一个@，长度不超过40
        //错误码 1002 邮箱已经被注册,请直接登錄或更换邮箱
        //错误码 1004 邮箱格式错误,支持的邮箱为(QQ,163,139,网易,谷歌)
        //错误码 1005 两次输入的密码不一致
        //错误码 1006 用戶密码需大于6位,小於12位,三種以上字母,符号,数字结合
        public bool RegisterMail(string nickName, string mail, string pwd, out string err)
        {
            // The password goes out as its MD5 hash, and nickName is not placed in the request. On
            // success err stays empty; otherwise it holds the server's err_msg or the exception
            // message.
            err = "";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("ver", "pc-test");
            dic.Add("mail", mail);
            dic.Add("passwd", CMethod.GetMD5(pwd));
            dic.Add("open_type", "mail");
            // This timestamp is formatted directly with a format string, while the other calls use
            // TimeCov.ToDateTimeStr.
            dic.Add("client_time", CMethod.GetDateTimeNow().ToString("yyyy-MM-dd HH:mm:ss"));
            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.reg, dic);

            try
            {
                CommRtn cr = JsonConvert.DeserializeObject<CommRtn>(ret);
                if (cr != null && cr.err_code == (int)EnumClass.ErrCode.sucess)
                {
                    return true;
                }
                err = cr.err_msg;
                return false;
            }
            catch (Exception ee)
            {
                WriteLog.Write("RegisterMail", ee);
                err = ee.Message;
                return false;
            }
        }

        //邮箱登录 1003 失败的用戶名或密碼;1014 密码错误
        public bool Login(UserOpenShare userShare, out string errtxt)
        {
            // Mail logins send the address, the MD5 of the password and login_type 1. Every other
            // open_type sends the open-platform id, nick, sex and unionid instead. Of the
            // CParaLogin built below, only client_ip and system_info reach the request. On success
            // the returned uid is stored in CState.userShare.myUid, which GetDicPara and Delete
            // send with every later list call.
            errtxt = "";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            CParaLogin clogn = new CParaLogin();
            clogn.open_id = userShare.unionid;
            clogn.client_ver = "pc_3.2.0";
            clogn.client_ip = CState.RealIp;
            clogn.action = 1;
            // Takes the first MAC address found, or an empty string when the list is empty.
            clogn.mac_addr = CMethod.GetMacByIPConfig().Count > 0 ? CMethod.GetMacByIPConfig()[0] : "";
            clogn.mobile = null;
            clogn.system_info = Environment.OSVersion.ToString();

            if (userShare.open_type == "mail")
            {
                dic.Add("mail", userShare.mail);
                dic.Add("passwd", CMethod.GetMD5(userShare.pwd));
                dic.Add("login_type", "1");//0 wx 1 mail 2 qq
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
            dic.Add("client_ip", clogn.client_ip);
            dic.Add("action", "1");
            dic.Add("client_time", TimeCov.ToDateTimeStr(CMethod.GetDateTimeNow(),true));
            dic.Add("system_info", clogn.system_info);

            try
            {
                string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.log, dic);

                CParaRetLogin cret = JsonConvert.DeserializeObject<CParaRetLogin>(ret);
                // A reply that deserializes to null, or one carrying authorityErr, gets exactly
                // one retry with the same dictionary, including the same client_time.
                if (cret == null || cret.err_code == (int)EnumClass.ErrCode.authorityErr)
                {
                    //返回网络超时再请求一次
                    ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.log, dic);
                    cret = JsonConvert.DeserializeObject<CParaRetLogin>(ret);
                }

                if (cret != null && cret.err_code == (int)EnumClass.ErrCode.sucess)
                {
                    CState.userShare.myUid = cret.uid;
                    return true;
                }
                else
                {
                    // With still no usable reply after the retry, the text comes from the
                    // localized tipLoginFailed entry; otherwise it is the server's err_msg.
                    errtxt = cret == null ? CState.clan.GetLanFromEnum(EMulLanguage.tipLoginFailed) : cret.err_msg;
                    return false;
                }
            }
            catch (Exception ee)
            {
                WriteLog.Write("login", ee);
                errtxt = ee.Message;
                return false;
            }
        }



        /// <summary>
        /// Shared result check for Modify2, DoneList2, Recover2 and StickList. It is true only when
        /// the reply deserializes and its err_code equals ErrCode.sucess; malformed JSON gives
        /// false instead of an exception.
        /// </summary>
        public bool GetTxtFromUrl(string ret)
        {
            try
            {
                CParaReturn cret = JsonConvert.DeserializeObject<CParaReturn>(ret);
                if (cret != null && cret.err_code == (int)EnumClass.ErrCode.sucess) return true;
                return false;
            }
            catch (Exception ee)
            {
                return false;
            }
        }

        //删除列表 错误码 1001
        public bool Delete(UserItem item)
        {
            // With no valid session, no request is made. The checksum is the MD5 of the item's
            // current content, and client_time is its last client update time.
            if (!CState.isValid()) return false;

            string md5 = CMethod.GetMD5(item.content);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", CState.userShare.myUid.ToString());
            dic.Add("list_id", item.listiduid);
            dic.Add("client_time", TimeCov.ToDateTimeStr(item.client_update_time, true));
            dic.Add("checksum", md5);
            dic.Add("client_ver", "pc_3.2.0");

            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.del_list, dic);
            // An answer that is not JSON counts as a failure, as in GetTxtFromUrl; this runs on a
            // worker thread, where an exception would end the program.
            CommRtn cret = null;
            try { cret = JsonConvert.DeserializeObject<CommRtn>(ret); } catch (Exception) { }

            if (cret != null && cret.err_code == (int)EnumClass.ErrCode.sucess)
            {
                return true;
            }
            else//错误码  1009 内容冲突(有更新) 
            {
                return false;
            }
        }

        /// <summary>
        /// 测试时间
        /// </summary>
        private void test(string txt, string list_id, DateTime timestamp)
        {
            // Only in debug mode: fetches the item back through GetListOne and appends one line
            // comparing the upload timestamp with the client, create and update times the server
            // returns. If the fetch fails, clone stays null and nothing is written.
            if (CState.isDebug)
            {
                CListOne clone;
                GetListOne(list_id, out clone);

                if (clone != null)
                    System.IO.File.AppendAllText(@"D:\times1.txt", String.Format("{0,10} list_id:{1} 上传时间{2} 获取时间{3}   服务器时间 新建:{4} 修改:{5} \r\n", txt, list_id, TimeCov.ToDateTimeStr(timestamp,true), TimeCov.ToDateTimeStr(clone.client_time,true), TimeCov.ToDateTimeStr(clone.create_time,true), TimeCov.ToDateTimeStr(clone.update_time,true)));
            }
        }
        //获取列表数量 
        //[time=2016-04-18]时间没有后段，get传日期串是有点问题，改用json时间戳还是不方便，说再定
        public bool GetListCount(DateTime start_time, DateTime end_time, int state, out Dictionary<string, string> dicList)
        {
            // dicList is always a new, non-null dictionary when the method returns.
            dicList = new Dictionary<string, string>();

            if (!CState.isValid()) return false;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", CState.userShare.myUid.ToString());
            dic.Add("start_time", TimeCov.ToDateTimeStr(start_time, true));
            dic.Add("end_time", TimeCov.ToDateTimeStr(end_time, true));
            dic.Add("state", state.ToString());
            dic.Add("client_ver", "pc_3.2.0");
            CUrlInterface.PostUrlParams(EnumClass.EMethod.query_num, dic);
            return false;
        }



        //获取一条列表 错误码1008
        public bool GetListOne(string list_id, out CListOne contentRet)
        {
            // contentRet stays null unless the reply's err_code is success. Any exception while
            // parsing, including a reply that is not JSON, returns false.
            contentRet = null;

            if (!CState.isValid())
            {
                return false;
            }

            Dictionary<string, string> dic = GetDicPara();
            dic.Add("list_id", list_id);
            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.query_list, dic);

            try
            {
                JObject jobj = JObject.Parse(ret);
                int code = jobj["err_code"].Value<int>();
                string err_msg = jobj["err_msg"].Value<string>();
                string content = jobj["content"].Value<string>();
                int state = jobj["state"].Value<int>();
                string create_time = jobj["create_time"].Value<string>();
                string modifytime = jobj["modify_time"].Value<string>();
                string clienttime = jobj["client_time"].Value<string>();
                string doneTime = jobj["done_time"].Value<string>();
                string stickTime = jobj["stick_time"].Value<string>();
                switch (code)
                {
                    case (int)EnumClass.ErrCode.sucess:
                        {
                            DateTime createm;
                            // Create, modify and client times that fail to parse become
                            // DateTime.MinValue through TryParse, while done and stick times stay
                            // null.
                            DateTime.TryParse(create_time, out createm);

                            DateTime modifym;
                            DateTime.TryParse(modifytime, out modifym);

                            DateTime clientm;
                            DateTime.TryParse(clienttime, out clientm);

                            DateTime? doneTimeNull = null;
                            DateTime dtDone;
                            if (DateTime.TryParse(doneTime, out dtDone))
                            {
                                doneTimeNull = dtDone;
                            }
                            DateTime? stickTimeNull = null;
                            // dtDone is reused here as the scratch variable for the stick time.
                            if (DateTime.TryParse(stickTime, out dtDone))
                            {
                                stickTimeNull = dtDone;
                            }
                            contentRet = new CListOne(list_id, content, state, createm, modifym, clientm, doneTimeNull, stickTimeNull);
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }

            }
            catch (Exception ee)
            {
                return false;
            }
        }

        //获取更多列表 错误码 1008
        public bool GetListMore(DateTime start_time, DateTime end_time, int state, out List<CResultList> list)
        {
            // list is always non-null on return. The time range is sent only when end_time is not
            // CState.dateNull, so passing that value leaves both bounds out of the request. Unlike
            // the other list calls, this one uses GET.
            list = new List<CResultList>();
            if (!CState.isValid()) return false;
            Dictionary<string, string> dic = GetDicPara();
            dic.Add("state", state.ToString());
            if (end_time != CState.dateNull)
            {
                dic.Add("start_time", TimeCov.ToDateTimeStr(start_time, true));
                dic.Add("end_time", TimeCov.ToDateTimeStr(end_time, true));
            }
            string ret = CUrlInterface.GetUrlParams(EnumClass.EMethod.query_lists2, dic);

            try
            {
                JObject jobj = JObject.Parse(ret);
                int code = jobj["err_code"].Value<int>();
                string err_msg = jobj["err_msg"].Value<string>();
                JToken jt = jobj["lists_info"];
                switch (code)
                {
                    case (int)EnumClass.ErrCode.sucess:
                        {
                            if (jt != null)
                            {
                                JToken[] jItems = jt.ToArray();
                                for (int i = 0; i < jItems.Length; i++)
                                {
                                    JToken jItem = jItems[i];
                                    CResultList cret = new CResultList();

                                    cret.uid = jItem["uid"].Value<string>();
                                    cret.list_id = jItem["list_id"].Value<string>();
                                    cret.content = jItem["content"].Value<string>();//乱码
                                    cret.checksum = jItem["checksum"].Value<string>();
                                    cret.state = jItem["state"].Value<int>();
                                    cret.client_time = TimeCov.ToDateTime(jItem["client_time"].Value<string>());
                                    cret.create_time = TimeCov.ToDateTime(jItem["create_time"].Value<string>());
                                    cret.modify_time = TimeCov.ToDateTime(jItem["modify_time"].Value<string>());
                                    cret.done_time = TimeCov.ToDateTimeCanNull(jItem["done_time"].Value<string>());
                                    cret.stick_time = TimeCov.ToDateTimeCanNull(jItem["stick_time"].Value<string>());

                                    // A finished item with no done_time from the server takes
                                    // modify_time, so every hasDone entry in the list has
                                    // done_time set.
                                    if (cret.state == (int)EnumClass.EListStatus.hasDone && !cret.done_time.HasValue)
                                    {
                                        cret.done_time = cret.modify_time;
                                    }
                                    list.Add(cret);
                                }
                            }

                            // Success without a lists_info field still returns true, with an empty
                            // list.
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }

            }
            catch (Exception ee)
            {
                return false;
            }
        }

        //判断是否需要检测更新
        public bool GetIsNeedUpdate(ref string urlFile)
        {
            // Reads the update-info URL from the ini file, with a built-in default; the array
            // holds one entry. It returns true and sets urlFile to the package url when the
            // server's verInt is higher than the local number. It also does so when they are equal
            // but the server's md5 differs from the MD5 of LorroRix.exe in the current directory.
            // An empty or unparsable reply yields false.
            string[] urlGetFileAgain = new string[] { CState.ini.IniReadValue(CString.iniSection, "UrlUpdate", "http://updates.example/updateJson.txt") };
            for (int i = 0; i < urlGetFileAgain.Length; i++)
            {
                string url = urlGetFileAgain[i];
                string ret = MyHttpHelper.HttpGet(url);

                if (!string.IsNullOrWhiteSpace(ret))
                {
                    try
                    {
                        var serverObj = JObject.Parse(ret);
                        var fileName = serverObj["fileName"].Value<string>();
                        var ver = serverObj["ver"].Value<string>();
                        var verInt = serverObj["verInt"].Value<int>();
                        var zipUrl = serverObj["url"].Value<string>();
                        var serverMd5 = "";
                        JToken jt;
                        // md5 is optional in the reply, while fileName, ver, verInt and url are
                        // read unconditionally.
                        if (serverObj.TryGetValue("md5", out jt))
                            serverMd5 = serverObj["md5"].Value<string>();

                        // Dots are removed to form the local number: "3.2.0" becomes 320. A server
                        // verInt of 321 triggers an update; 320 goes on to the MD5 comparison.
                        int verCurr = int.Parse("3.2.0".Replace(".", ""));
                        //比较版本 刷新状态 启用版本号 和MD5值
                        if (verInt > verCurr)
                        {
                            urlFile = zipUrl;
                            return true;
                        }
                        else if(verInt == verCurr)
                        {
                            string fileExe = Path.Combine(Environment.CurrentDirectory, "LorroRix.exe");
                            if (File.Exists(fileExe))
                            {
                                var localMd5 = CMethod.GetMD5HashFormFile(fileExe);
                                // Both hashes must be non-empty before they are compared, so a
                                // reply without md5 never triggers a same-version update.
                                if (!string.IsNullOrWhiteSpace(serverMd5) && !string.IsNullOrWhiteSpace(localMd5) && serverMd5 != localMd5)
                                {
                                    urlFile = zipUrl;
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }

                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ee)
                    {
                    }
                }
            }

            return false;
        }

        //新建列表 错误吗1009
        public bool Create2(UserItem item)
        {
            // list_id is removed from the request, and the id comes back in the reply. On success
            // it is written to both listiduid and list_id of the item, which UpdateData then
            // stores in the local database.
            if (!CState.isValid()) return false;

            Dictionary<string, string> dic = GetDicPara(item, new List<string>() { "list_id" });

            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.add_list2, dic);

            try
            {
                JObject jobj = JObject.Parse(ret);
                int code = jobj["err_code"].Value<int>();
                string err_msg = jobj["err_msg"].Value<string>();
                switch (code)
                {
                    case (int)EnumClass.ErrCode.sucess:
                        {
                            item.listiduid = jobj["list_id"].Value<string>();
                            item.list_id = item.listiduid;
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }

            }
            catch (Exception ee)
            {
                return false;
            }
        }

        //1008
        public bool Modify2(UserItem item)
        {
            if (!CState.isValid()) return false;

            // Sends every item field except create_time.
            Dictionary<string, string> dic = GetDicPara(item, new List<string>() { "create_time" });

            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.mod_list2, dic);

            return GetTxtFromUrl(ret);
        }

        public bool DoneList2(UserItem item)
        {
            if (!CState.isValid()) return false;
            // Same full item dictionary as Recover2; the two differ only in the endpoint.
            Dictionary<string, string> dic = GetDicPara(item);
            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.done_list2, dic);
            return GetTxtFromUrl(ret);
        }

        public bool Recover2(UserItem item)
        {
            if (!CState.isValid()) return false;
            Dictionary<string, string> dic = GetDicPara(item);
            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.recover_list, dic);
            return GetTxtFromUrl(ret);
        }

        public bool StickList(UserItem item)
        {
            if (!CState.isValid()) return false;
            // cmd_type is "stick" when the item has a Stick_time and "cancel" when it is null.
            // GetDicPara adds the stick_time parameter only in the first case.
            bool alarmIsValid = item.Stick_time.HasValue;
            Dictionary<string, string> dic = GetDicPara(item);
            dic.Add("cmd_type", alarmIsValid ? "stick" : "cancel");
            string ret = CUrlInterface.PostUrlParams(EnumClass.EMethod.stick_list, dic);
            return GetTxtFromUrl(ret);
        }


        /// <summary>
        /// 批量添加
        /// 错误码 1007,1008
        /// </summary>
        public bool Batch_add_lists(UserItem item)
        {
            if (!CState.isValid()) return false;

            return false;
        }
        #endregion

        #region 工具
        /// <summary>
        /// Base parameters for the list calls. myUid holds the server's uid only after Login has
        /// succeeded.
        /// </summary>
        public Dictionary<string, string> GetDicPara()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", CState.userShare.myUid.ToString());
            dic.Add("client_ver", "pc_3.2.0");
            return dic;
        }
        /// <summary>
        /// Adds the item's fields, with times formatted by TimeCov.ToDateTimeStr; done_time and
        /// stick_time appear only when set. The keys in listRemove are dropped afterwards. Unknown
        /// keys are ignored, and null removes nothing; Create2 passes {"list_id"} and Modify2
        /// passes {"create_time"}.
        /// </summary>
        public Dictionary<string, string> GetDicPara(UserItem item, List<string> listRemove = null)
        {
            Dictionary<string, string> dic = GetDicPara();

            dic.Add("state", item.state.ToString());
            dic.Add("client_time", TimeCov.ToDateTimeStr(item.client_update_time, true));
            dic.Add("content", item.content);
            dic.Add("checksum", CMethod.GetMD5(item.content));
            // Dictionary.Add throws on a duplicate key, so a caller adding more keys, like
            // cmd_type in StickList, must use names not set here.
            dic.Add("list_id", item.listiduid);
            dic.Add("create_time", TimeCov.ToDateTimeStr(item.create_time, true));
            dic.Add("modify_time", TimeCov.ToDateTimeStr(item.update_timeNet, true));
            if (item.Done_time.HasValue) dic.Add("done_time", TimeCov.ToDateTimeStr(item.Done_time, true));
            if (item.Stick_time.HasValue) dic.Add("stick_time", TimeCov.ToDateTimeStr(item.Stick_time, true));

            if (listRemove != null)
            {
                foreach (var key in listRemove)
                {
                    if (dic.ContainsKey(key))
                    {
                        dic.Remove(key);
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' SQL literal: it's becomes
        /// it''s. Null gives an empty string.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        #endregion

        #region 定时更新数据
        /// <summary>
        /// The most recently started sync thread. Being static, the chain spans every CDBNet
        /// instance.
        /// </summary>
        private static Thread lastUpdate;
        public void UpdateData(object obj)
        {
            {
                // Worker entry point: obj is expected to be a UserItemObj. Only a successful
                // create writes to the local database, storing the new server id in the User row
                // with the item's guid; the results of the other calls are not used here.
                UserItemObj uio = obj as UserItemObj;

                switch (uio.status)
                {
                    case (EnumClass.EUpdateStatus.Create):
                        {
                            bool ret = Create2(uio.item);
                            if (ret)
                            {
                                string sql = string.Format("update [User] set list_iduid='{0}',list_id='{0}' where guid='{1}'", SqlEscape(uio.item.listiduid), SqlEscape(uio.item.guid));
                                CDB.HandleDB(sql, true);
                            }

                            break;
                        }
                    case EnumClass.EUpdateStatus.Modify:
                        {
                            Modify2(uio.item);
                            break;
                        }

                    case EnumClass.EUpdateStatus.Del:
                        {
                            Delete(uio.item);
                            break;
                        }
                    case EnumClass.EUpdateStatus.Done:
                        {
                            DoneList2(uio.item);
                            break;
                        }
                    case EnumClass.EUpdateStatus.Recover:
                        {
                            Recover2(uio.item);
                            break;
                        }
                    case EnumClass.EUpdateStatus.Stick:
                        {
                            StickList(uio.item);
                            break;
                        }

                }
            }
        }
        public void UpdateData(UserItem item, EnumClass.EUpdateStatus status)
        {
            // Nothing is queued when CState.isValid() is false.
            if (CState.isValid())
            {
                UserItemObj uio = new UserItemObj();
                uio.item = item;
                uio.status = status;
                // Each change waits for the one before it, so a modify never overtakes the create
                // that gives the item its server id.
                Thread prev = lastUpdate;
                Thread t = new Thread(o => { if (prev != null) prev.Join(); UpdateData(o); });
                // lastUpdate is replaced before Start, so the next call chains onto this thread
                // even before it begins running.
                lastUpdate = t;
                t.Start(uio);
            }
        }
        #endregion
    }
}
