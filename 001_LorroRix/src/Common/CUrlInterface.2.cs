using System;
using System.Text;
using System.Collections.Generic;

using LorroRix.Helper;
using Newtonsoft.Json;
using LorroRix.EnumClass;
using LorroRix.Model;

namespace LorroRix.Common
{
    /// <summary>
    /// Builds signed query-string URLs for the web service and posts them. Every request carries
    /// appKey, timestamp and a sign computed from all parameters.
    /// </summary>
    class CUrlInterface
    {
        private static string appKey = "YOUR_APP_KEY";
        private static string appId = "YOUR_APP_ID";
        /// <summary>
        /// Only prefixed to the parameter string before hashing; it is never written into the URL.
        /// </summary>
        private static string AppSecret = "YOUR_APP_SECRET";
        public static string GetUrl()
        {
            string urlReleseForm = "https://note.example:8084";
            string urlDevForm = "https://dev.example:8082";
            //发布版一定要获取发布版地址
            return urlReleseForm;
        }

        /// <summary>
        /// Omits parts set to none. For example, v1 with pay gives "{base}/v1/pay", and none with
        /// none gives just the base.
        /// </summary>
        private static string GetUrlFront(EnumClass.EVersion ver, EnumClass.EClass eClass)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GetUrl());
            if (ver != EVersion.none) sb.Append("/" + ver.ToString());
            if (eClass != EnumClass.EClass.none) sb.Append("/" + eClass.ToString());
            return sb.ToString();
        }

        public static string GetUrlParams(EnumClass.EVersion eVer, EnumClass.EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            //添加公共参数
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Common parameters go in first, so a caller-supplied appKey or timestamp is silently
            // dropped by the ContainsKey check below.
            dic.Add("appKey", appKey);
            dic.Add("timestamp", CMethod.GetTimeStamp(DateTime.Now).ToString());
            foreach (var item in mdicPara)
            {
                if (!dic.ContainsKey(item.Key))
                {
                    dic.Add(item.Key, item.Value);
                }
            }
            List<string> keys = new List<string>();
            List<string> encryVale = new List<string>();
            foreach (var item in dic)
            {
                keys.Add(item.Key);
            }
            // Sorting makes the signed string independent of insertion order. The default string
            // comparer is culture-sensitive, so mixed-case keys order by that comparison.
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
            // The secret is joined to the parameter string with no separator, then MD5-hashed and
            // upper-cased. For example, secret "S" with "a=1&b=2" hashes "Sa=1&b=2".
            string pareEncry = CMethod.GetMD5(string.Format("{0}{1}", AppSecret, paraStr.ToString())).ToUpper();
            // The method enum is formatted by name, so product_list becomes the path segment
            // ".../product_list".
            return string.Format("{0}/{1}?{2}&sign={3}", GetUrlFront(eVer, eClass), eMethod, paraStrForm.ToString(), pareEncry);
        }

        public static string ToDateTimeStr(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string PostUrlParams(EnumClass.EVersion ver, EnumClass.EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(ver, eClass, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }

        /// <summary>
        /// Version defaults to v1.
        /// </summary>
        public static string PostUrlParams(EnumClass.EClass eClass, EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.v1, eClass, eMethod, mdicPara);
            return MyHttpHelper.HttpPost(url);
        }

        /// <summary>
        /// With no version or class, the URL is the base followed directly by the method name.
        /// </summary>
        public static string PostUrlParams(EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.none, EnumClass.EClass.none, eMethod, mdicPara);
            string ret = MyHttpHelper.HttpPost(url);
            return ret;
        }

        /// <summary>
        /// Builds the same signed URL but sends it with GET.
        /// </summary>
        public static string GetUrlParams(EMethod eMethod, Dictionary<string, string> mdicPara)
        {
            string url = GetUrlParams(EVersion.none, EnumClass.EClass.none, eMethod, mdicPara);
            string ret = MyHttpHelper.HttpGet(url);
            return ret;
        }

        #region 新接口


        /// <summary>
        /// 获取会员产品列表
        /// </summary>
        public static List<ProductInfo> GetProductInfoList(string uid)
        {
            // Stays null when the response does not parse or err_code is not success. The result
            // is re-serialized with ToString and parsed again as the list.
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
            string ret = PostUrlParams(EnumClass.EClass.pay, EnumClass.EMethod.unified_order, dic);
            UnifiedOrderInfo unified = JsonConvert.DeserializeObject<UnifiedOrderInfo>(ret);
            // Both branches return the parsed object. Callers must check err_code themselves; null
            // comes back only when nothing parsed.
            if (unified!= null && unified.err_code == (int)ErrCode.sucess)
            {
                return unified;
            }

            return unified;
        }

        //微信付款结果通知异步接口
        public static bool GetPayNotice(Dictionary<string, string> dic)
        {
            // True only for a parsed response whose err_code is success.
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
