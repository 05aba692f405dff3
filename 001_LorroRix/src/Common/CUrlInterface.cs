/*
 * Builds request URLs for a remote app service and sends them through MyHttpHelper, using three
 * near-identical static classes that differ in base-address setting and version handling.
 * Query-string calls merge the caller's parameters with appKey and a current timestamp, then sort
 * the keys. They sign the raw pairs with an uppercase MD5 prefixed by AppSecret, and append the
 * URL-encoded pairs plus sign. JSON calls instead serialize an object into the body and pass the
 * user token from CState.userShare, with no signature. The pay helpers post a uid or a prepared
 * dictionary to the pay endpoints and unwrap the CommRtn envelope.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorroRix.EnumClass;
using LorroRix.Helper;
using LorroRix.Model;

namespace LorroRix.Common
{
    /// <summary>
    /// Reads its base address from the UrlApp ini entry; its JSON calls are fixed to the v2 path
    /// segment, while query-string calls use v1 or no segment.
    /// </summary>
    class CUrlInterfaceV3
    {
        private static string appKey = "YOUR_APP_KEY";
        private static string appId = "YOUR_APP_ID";
        private static string AppSecret = "YOUR_APP_SECRET";
        /// <summary>
        /// Called anew for each URL, so a changed ini value takes effect on the next request; the
        /// literal address is passed as IniReadValue's default argument.
        /// </summary>
        public static string GetUrl()
        {
            string str = "https://app.service-host.example";
            return CState.ini.IniReadValue(CString.iniSection, "UrlApp", str);
        }
        /// <summary>
        /// Segments are joined with '/' and none values are skipped: (v1, pay) gives base/v1/pay,
        /// and (none, none) gives just base.
        /// </summary>
        private static string GetUrlFront(EVersion ver, EClass eClass)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(GetUrl());
            if (ver != EVersion.none)
                strb.Append("/" + ver.ToString());
            if (eClass != EnumClass.EClass.none)
                strb.Append("/" + eClass.ToString());
            return strb.ToString();
        }
        /// <summary>
        /// Returns only the URL and sends nothing. A null mdicPara throws in the foreach, while an
        /// empty one still yields the appKey and timestamp pairs.
        /// </summary>
        public static string GetUrlParams(EVersion eVer, EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            //唯一标识用户的AppKey
            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            dicHead.Add("appKey", appKey);
            // The timestamp is taken when the URL is built, so a URL built well before it is sent
            // carries an older value.
            dicHead.Add("timestamp", CMethod.GetTimeStamp(DateTime.Now).ToString());
            foreach (KeyValuePair<string, string> kvp in mdicPara)
            {
                // Caller keys named appKey or timestamp are dropped silently, so those two always
                // carry the built-in values.
                if (dicHead.ContainsKey(kvp.Key) == false)
                {
                    dicHead.Add(kvp.Key, kvp.Value);
                }
            }
            // 定义List 对key排序
            List<string> keyList = new List<string>();

            foreach (KeyValuePair<string, string> kvp in dicHead)
            {
                keyList.Add(kvp.Key);
            }
            // Sorting makes the signed string independent of dictionary insertion order, so the
            // same parameters give the same sign for a given timestamp.
            keyList.Sort();


            // Two builders run in step: strb feeds the signature and strbEncode becomes the query
            // string.
            StringBuilder strb = new StringBuilder();
            StringBuilder strbEncode = new StringBuilder();
            for (int i = 0; i < keyList.Count; i++)
            {
                string key = keyList[i];
                //  需要加密签名的字段不需要进行编码 加密是整个字符串
                strb.AppendFormat("{0}={1}", key, dicHead[key]);
                //  编码了URL字符串 字段能否具备某些功能
                strbEncode.AppendFormat("{0}={1}", key, CMethod.EncodeStr(dicHead[key]));
                // No '&' follows the last pair, e.g. keys appKey, timestamp and uid give
                // "appKey=..&timestamp=..&uid=..".
                if (i != keyList.Count - 1)
                {
                    strb.Append("&");
                    strbEncode.Append("&");
                }
            }
            // The secret is prefixed directly to the raw string with no separator, e.g.
            // MD5(AppSecret + "appKey=..&timestamp=..&uid=.."), and the hex result is uppercased.
            string sign = CMethod.GetMD5(string.Format("{0}{1}", AppSecret, strb.ToString())).ToUpper();
            // For eVer v1, eClass pay and eMethod product_list this gives
            // base/v1/pay/product_list?<encoded pairs>&sign=<SIGN>; enum names appear verbatim in
            // the path.
            return string.Format("{0}/{1}?{2}&sign={3}", GetUrlFront(eVer, eClass), eMethod.ToString(), strbEncode.ToString(), sign);
        }
        /// <summary>
        /// Uses a 24-hour clock with second precision and no time zone.
        /// </summary>
        public static string ToDateTimeStr(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Always uses the v1 segment; the response body is returned as the raw string.
        /// </summary>
        public static string PostUrlParams(EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.v1, eClass, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }
        /// <summary>
        /// Without a version or class, the method name sits directly under the base address.
        /// </summary>
        public static string PostUrlParams(EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.none, EClass.none, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }
        /// <summary>
        /// Skips the signed query string entirely: the request carries the token from
        /// CState.userShare, which must be non-null when this runs.
        /// </summary>
        public static string PostUrlJson<T>(EMethod eMethod, T t)
        {
            string jsonStr = "";
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            // Ignoring nulls omits unset properties from the JSON instead of sending them as null;
            // a null t sends an empty body.
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            if (t != null)
                jsonStr = JsonConvert.SerializeObject(t, Formatting.None, jsetting);
            // No query string or sign: the URL is just base/v2/method, because eClass is none
            // here.
            string url = string.Format("{0}/{1}", GetUrlFront(EVersion.v2, EClass.none), eMethod.ToString());
            return MyHttpHelper.HttpPostJsonAndHeader(url, jsonStr, CState.userShare.token);
        }
        public static string PostUrlJson<T>(EClass eClass, EMethod eMethod, T t)
        {
            string jsonStr = "";
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            if (t != null)
                jsonStr = JsonConvert.SerializeObject(t, Formatting.None, jsetting);
            // With eClass set, the path becomes base/v2/<eClass>/<eMethod>.
            string url = string.Format("{0}/{1}", GetUrlFront(EVersion.v2, eClass), eMethod.ToString());
            return MyHttpHelper.HttpPostJsonAndHeader(url, jsonStr, CState.userShare.token);
        }
        /// <summary>
        /// Sends the serialized object through HttpGetJsonAndHeader rather than a POST; the URL
        /// carries no query string.
        /// </summary>
        public static string GetUrlJson<T>(EClass eClass, EMethod eMethod, T t)
        {
            string jsonStr = "";
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            if (t != null)
                jsonStr = JsonConvert.SerializeObject(t, Formatting.None, jsetting);
            string url = string.Format("{0}/{1}", GetUrlFront(EVersion.v2, eClass), eMethod.ToString());
            return MyHttpHelper.HttpGetJsonAndHeader(url, jsonStr, CState.userShare.token);
        }

        /// <summary>
        /// Returns null unless the envelope parses and err_code equals ErrCode.sucess; on success,
        /// the result field is turned back into text and parsed again as the list.
        /// </summary>
        public static List<ProductInfo> GetProductInfoList(string uid)
        {
            List<ProductInfo> listTb = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            // The uid is the only caller parameter; appKey and timestamp are added by
            // GetUrlParams, and everything travels in the query string of a POST.
            string jsonStr = CUrlInterfaceV3.PostUrlParams(EClass.pay, EMethod.product_list, dic);
            // An empty response deserializes to null and so yields a null list; non-JSON text
            // makes JsonConvert throw to the caller.
            CommRtn rtn = JsonConvert.DeserializeObject<CommRtn>(jsonStr);
            if (rtn != null && rtn.err_code == (int)ErrCode.sucess)
            {
                listTb = JsonConvert.DeserializeObject<List<ProductInfo>>(rtn.result.ToString());
            }
            return listTb;
        }
        /// <summary>
        /// Same flow as GetProductInfoList, against the pay/query_records endpoint.
        /// </summary>
        public static List<RecordInfo> GetRecordInfoList(string uid)
        {
            List<RecordInfo> listTb = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            string jsonStr = CUrlInterfaceV3.PostUrlParams(EClass.pay, EMethod.query_records, dic);
            CommRtn rtn = JsonConvert.DeserializeObject<CommRtn>(jsonStr);
            if (rtn != null && rtn.err_code == (int)ErrCode.sucess)
            {
                listTb = JsonConvert.DeserializeObject<List<RecordInfo>>(rtn.result.ToString());
            }
            return listTb;
        }
        /// <summary>
        /// Returns the parsed order whatever its err_code, so callers must check err_code
        /// themselves; null means the response was empty.
        /// </summary>
        public static UnifiedOrderInfo GetUnifedOrderInfo(Dictionary<string, string> dic)
        {
            // The caller's dictionary is merged into the signed query as is, and GetUrlParams only
            // reads from it.
            string jsonStr = CUrlInterfaceV3.PostUrlParams(EClass.pay, EMethod.unified_order, dic);
            UnifiedOrderInfo uoInfo = JsonConvert.DeserializeObject<UnifiedOrderInfo>(jsonStr);
            if (uoInfo != null && uoInfo.err_code == (int)ErrCode.sucess)
            {
                return uoInfo;
            }
            return uoInfo;
        }
        /// <summary>
        /// True only when the reply parses and reports success; an empty reply or an error code
        /// gives false.
        /// </summary>
        public static bool GetPayNotice(Dictionary<string, string> dic)
        {
            string jsonStr = CUrlInterfaceV3.PostUrlParams(EClass.pay, EMethod.pay_notice, dic);
            CommRtn rtn = JsonConvert.DeserializeObject<CommRtn>(jsonStr);
            if (rtn != null && rtn.err_code == (int)ErrCode.sucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Matches CUrlInterfaceV3, except that its JSON calls take an optional version defaulting to
    /// v2, so a caller can target another segment or none.
    /// </summary>
    class CUrlInterfaceV2
    {
        private static string appKey = "YOUR_APP_KEY";
        private static string appId = "YOUR_APP_ID";
        private static string AppSecret = "YOUR_APP_SECRET";
        public static string GetUrl()
        {
            string str = "https://app.service-host.example";
            return CState.ini.IniReadValue(CString.iniSection, "UrlApp", str);
        }
        private static string GetUrlFront(EVersion ver, EClass eClass)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(GetUrl());
            if (ver != EVersion.none)
                strb.Append("/" + ver.ToString());
            if (eClass != EnumClass.EClass.none)
                strb.Append("/" + eClass.ToString());
            return strb.ToString();
        }
        public static string GetUrlParams(EVersion eVer, EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            //唯一标识用户的AppKey
            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            dicHead.Add("appKey", appKey);
            dicHead.Add("timestamp", CMethod.GetTimeStamp(DateTime.Now).ToString());
            // Caller parameters are read, never modified; entries named appKey or timestamp are
            // not copied.
            foreach (KeyValuePair<string, string> kvp in mdicPara)
            {
                if (dicHead.ContainsKey(kvp.Key) == false)
                {
                    dicHead.Add(kvp.Key, kvp.Value);
                }
            }
            // 定义List 对key排序
            List<string> keyList = new List<string>();

            foreach (KeyValuePair<string, string> kvp in dicHead)
            {
                keyList.Add(kvp.Key);
            }
            // Key order is ascending by the default string comparer, and both the signed and the
            // encoded strings follow it.
            keyList.Sort();


            StringBuilder strb = new StringBuilder();
            StringBuilder strbEncode = new StringBuilder();
            for (int i = 0; i < keyList.Count; i++)
            {
                string key = keyList[i];
                //  需要加密签名的字段不需要进行编码 加密是整个字符串
                strb.AppendFormat("{0}={1}", key, dicHead[key]);
                //  编码了URL字符串 字段能否具备某些功能
                strbEncode.AppendFormat("{0}={1}", key, CMethod.EncodeStr(dicHead[key]));
                // The separator goes only between pairs, keeping the signed and encoded strings
                // aligned pair for pair.
                if (i != keyList.Count - 1)
                {
                    strb.Append("&");
                    strbEncode.Append("&");
                }
            }
            string sign = CMethod.GetMD5(string.Format("{0}{1}", AppSecret, strb.ToString())).ToUpper();
            return string.Format("{0}/{1}?{2}&sign={3}", GetUrlFront(eVer, eClass), eMethod.ToString(), strbEncode.ToString(), sign);
        }
        public static string ToDateTimeStr(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Response text is returned unparsed; the pay helpers below deserialize it.
        /// </summary>
        public static string PostUrlParams(EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.v1, eClass, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }
        public static string PostUrlParams(EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.none, EClass.none, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }
        /// <summary>
        /// Passing EVersion.none drops the version segment, giving base/method.
        /// </summary>
        public static string PostUrlJson<T>(EMethod eMethod, T t, EVersion ver = EVersion.v2)
        {
            string jsonStr = "";
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            if (t != null)
                jsonStr = JsonConvert.SerializeObject(t, Formatting.None, jsetting);
            string url = string.Format("{0}/{1}", GetUrlFront(ver, EClass.none), eMethod.ToString());
            return MyHttpHelper.HttpPostJsonAndHeader(url, jsonStr, CState.userShare.token);
        }
        public static string PostUrlJson<T>(EClass eClass, EMethod eMethod, T t, EVersion ver = EVersion.v2)
        {
            string jsonStr = "";
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            if (t != null)
                jsonStr = JsonConvert.SerializeObject(t, Formatting.None, jsetting);
            string url = string.Format("{0}/{1}", GetUrlFront(ver, eClass), eMethod.ToString());
            return MyHttpHelper.HttpPostJsonAndHeader(url, jsonStr, CState.userShare.token);
        }
        /// <summary>
        /// GET with a JSON body; the version defaults to v2, as in the POST overloads.
        /// </summary>
        public static string GetUrlJson<T>(EClass eClass, EMethod eMethod, T t, EVersion ver = EVersion.v2)
        {
            string jsonStr = "";
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.NullValueHandling = NullValueHandling.Ignore;
            if (t != null)
                jsonStr = JsonConvert.SerializeObject(t, Formatting.None, jsetting);
            string url = string.Format("{0}/{1}", GetUrlFront(ver, eClass), eMethod.ToString());
            return MyHttpHelper.HttpGetJsonAndHeader(url, jsonStr, CState.userShare.token);
        }

        /// <summary>
        /// Uses CUrlInterfaceV2's own base address and the v1 pay path; the parsing matches the V3
        /// helper.
        /// </summary>
        public static List<ProductInfo> GetProductInfoList(string uid)
        {
            List<ProductInfo> listTb = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            string jsonStr = CUrlInterfaceV2.PostUrlParams(EClass.pay, EMethod.product_list, dic);
            CommRtn rtn = JsonConvert.DeserializeObject<CommRtn>(jsonStr);
            if (rtn != null && rtn.err_code == (int)ErrCode.sucess)
            {
                listTb = JsonConvert.DeserializeObject<List<ProductInfo>>(rtn.result.ToString());
            }
            return listTb;
        }
        public static List<RecordInfo> GetRecordInfoList(string uid)
        {
            List<RecordInfo> listTb = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            // query_records differs from product_list only in the method segment.
            string jsonStr = CUrlInterfaceV2.PostUrlParams(EClass.pay, EMethod.query_records, dic);
            CommRtn rtn = JsonConvert.DeserializeObject<CommRtn>(jsonStr);
            if (rtn != null && rtn.err_code == (int)ErrCode.sucess)
            {
                listTb = JsonConvert.DeserializeObject<List<RecordInfo>>(rtn.result.ToString());
            }
            return listTb;
        }
        /// <summary>
        /// As in V3, the parsed object is returned regardless of err_code.
        /// </summary>
        public static UnifiedOrderInfo GetUnifedOrderInfo(Dictionary<string, string> dic)
        {
            string jsonStr = CUrlInterfaceV2.PostUrlParams(EClass.pay, EMethod.unified_order, dic);
            UnifiedOrderInfo uoInfo = JsonConvert.DeserializeObject<UnifiedOrderInfo>(jsonStr);
            if (uoInfo != null && uoInfo.err_code == (int)ErrCode.sucess)
            {
                return uoInfo;
            }
            return uoInfo;
        }
        public static bool GetPayNotice(Dictionary<string, string> dic)
        {
            // Posts whatever the caller put in dic, plus the fixed appKey and timestamp.
            string jsonStr = CUrlInterfaceV2.PostUrlParams(EClass.pay, EMethod.pay_notice, dic);
            CommRtn rtn = JsonConvert.DeserializeObject<CommRtn>(jsonStr);
            if (rtn != null && rtn.err_code == (int)ErrCode.sucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Reads its base address from the UrlV1 ini entry instead of UrlApp, and offers both POST and
    /// GET query-string calls but no JSON calls.
    /// </summary>
    class CUrlInterface
    {
        private static string appKey = "YOUR_APP_KEY";
        private static string appId = "YOUR_APP_ID";
        private static string AppSecret = "YOUR_APP_SECRET";
        public static string GetUrl()
        {
            string urlReleaseForm = "https://note.example:8084";
            string urlDevForm = "https://dev.example:8082";
            //发布版一定要获取发布版地址
            return CState.ini.IniReadValue(CString.iniSection, "UrlV1", urlReleaseForm);
        }

        private static string GetUrlFront(EnumClass.EVersion ver, EnumClass.EClass eClass)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GetUrl());
            if (ver != EVersion.none) sb.Append("/" + ver.ToString());
            if (eClass != EnumClass.EClass.none) sb.Append("/" + eClass.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Builds the same signed URL as the V2 and V3 classes; only the base address differs.
        /// </summary>
        public static string GetUrlParams(EnumClass.EVersion eVer, EnumClass.EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            //添加公共参数
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appKey", appKey);
            dic.Add("timestamp", CMethod.GetTimeStamp(DateTime.Now).ToString());
            foreach (var item in mdicPara)
            {
                // Fixed appKey and timestamp entries win over caller values with the same key.
                if (!dic.ContainsKey(item.Key))
                {
                    dic.Add(item.Key, item.Value);
                }
            }
            // Keys are collected after merging, so the fixed entries are sorted in among the
            // caller's.
            List<string> keys = new List<string>();
            foreach (var item in dic)
            {
                keys.Add(item.Key);
            }
            keys.Sort();
            StringBuilder paraStr = new StringBuilder();
            StringBuilder paraStrForm = new StringBuilder();
            for (int i = 0; i < keys.Count; i++)
            {
                string key = keys[i];
                // The signed string uses raw values and the URL uses encoded ones. For keys
                // appKey, timestamp and uid this gives "appKey=..&timestamp=..&uid=..".
                paraStr.AppendFormat("{0}={1}", key, dic[key]);
                paraStrForm.AppendFormat("{0}={1}", key, CMethod.EncodeStr(dic[key]));
                if (i != keys.Count - 1)
                {
                    paraStr.Append("&");
                    paraStrForm.Append("&");
                }
            }
            string sign = CMethod.GetMD5(string.Format("{0}{1}", AppSecret, paraStr.ToString())).ToUpper();
            // eMethod is formatted directly, which yields the same enum name as ToString().
            return string.Format("{0}/{1}?{2}&sign={3}", GetUrlFront(eVer, eClass), eMethod, paraStrForm.ToString(), sign);
        }

        public static string ToDateTimeStr(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// This overload lets the caller choose the version segment; the next one fixes it at v1.
        /// </summary>
        public static string PostUrlParams(EnumClass.EVersion ver, EnumClass.EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(ver, eClass, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }

        public static string PostUrlParams(EnumClass.EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            // v1 is assumed here, giving base/v1/<eClass>/<eMethod>?...&sign=...
            string url = GetUrlParams(EVersion.v1, eClass, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }

        public static string PostUrlParams(EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            // With no segments, the URL is base/<eMethod>?...&sign=...
            string url = GetUrlParams(EVersion.none, EnumClass.EClass.none, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }

        /// <summary>
        /// Despite sharing its name with the URL builder above, this overload performs an HTTP GET
        /// and returns the response body, not the URL.
        /// </summary>
        public static string GetUrlParams(EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.none, EnumClass.EClass.none, eMethod, mdicPara);
            return MyHttpHelper.HttpGet(url);
        }

        #region 新接口


        /// <summary>
        /// 获取会员产品列表
        /// </summary>
        public static List<ProductInfo> GetProductInfoList(string uid)
        {
            // The pay helpers here match the V2 and V3 ones but resolve against the UrlV1 base
            // address.
            List<ProductInfo> list = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            string ret = PostUrlParams(EnumClass.EClass.pay, EnumClass.EMethod.product_list, dic);
            CommRtn comm = JsonConvert.DeserializeObject<CommRtn>(ret);
            if (comm != null && comm.err_code == (int)ErrCode.sucess)
            {
                list = JsonConvert.DeserializeObject<List<ProductInfo>>(comm.result.ToString());
            }
            return list;
        }

        /// <summary>
        /// 获取会员充值记录列表
        /// </summary>
        public static List<RecordInfo> GetRecordInfoList(string uid)
        {
            List<RecordInfo> list = null;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", uid);
            string ret = PostUrlParams(EnumClass.EClass.pay, EnumClass.EMethod.query_records, dic);
            CommRtn comm = JsonConvert.DeserializeObject<CommRtn>(ret);
            if (comm != null && comm.err_code == (int)ErrCode.sucess)
            {
                list = JsonConvert.DeserializeObject<List<RecordInfo>>(comm.result.ToString());
            }
            return list;
        }

        /// <summary>
        /// 统一下单
        /// </summary>
        public static UnifiedOrderInfo GetUnifedOrderInfo(Dictionary<string, string> dic)
        {
            // Returns the parsed order in both branches, so null or a non-success err_code reaches
            // the caller unchanged.
            string ret = PostUrlParams(EnumClass.EClass.pay, EnumClass.EMethod.unified_order, dic);
            UnifiedOrderInfo unified = JsonConvert.DeserializeObject<UnifiedOrderInfo>(ret);
            if (unified!= null && unified.err_code == (int)ErrCode.sucess)
            {
                return unified;
            }

            return unified;
        }

        //微信付款结果通知异步接口
        public static bool GetPayNotice(Dictionary<string, string> dic)
        {
            // A false result does not distinguish a server error code from an empty reply.
            string ret = PostUrlParams(EnumClass.EClass.pay, EnumClass.EMethod.pay_notice, dic);
            CommRtn comm = JsonConvert.DeserializeObject<CommRtn>(ret);
            if (comm != null && comm.err_code == (int)ErrCode.sucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
