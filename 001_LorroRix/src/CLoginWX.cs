/*
 * Implements WeChat QR-code sign-in with the same step order as CLoginQQ. GetUrl gives the QR
 * connect address, and Get_Code extracts the code from the redirect. Get_AccessToken exchanges the
 * code for a CReToken, and Get_userInfo uses that token and openid to fetch the profile. The
 * credentials and callback are private static fields, every HTTP call goes through
 * MyHttpHelper.HttpNormalGet, and Json.NET parses the replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorroRix.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorroRix
{
    /// <summary>
    /// 微信登录
    /// </summary>
    internal class CLoginWX
    {

        /// <summary>
        /// Fixed values sent with the requests. appKey is the secret and is used only in the token
        /// exchange.
        /// </summary>
        private static string state = "test";
        private static string client_id = "YOUR_WX_APP_ID";
        private static string appKey = "YOUR_WX_APP_SECRET";
        private static string Return_url = "http://login.wx-sample.example";
        /// <summary>
        /// 获取URL访问地址  
        /// </summary>
        /// <returns></returns>
        public static string GetUrl()
        {
            // scope=snsapi_login requests the web login permission.
            string url = string.Format("https://open.weixin.qq.com/connect/qrconnect?appid={0}&redirect_uri={1}&response_type=code&scope=snsapi_login&state={2}",
           client_id, Return_url, state);
            return url;
        }

        //      回调后会返回  code  state 
        //      code的参数值需要在10分钟内，用APPID，APPKEY和code一起换取accesstoken

        /// <summary>
        /// 获取授权码
        /// </summary>
        /// <param name="url">在浏览器中打开得到的Url</param>
        /// <returns></returns>
        public string Get_Code(string url)
        {
            // Uses the same fixed 32-character slice as CLoginQQ.Get_Code; a shorter remainder
            // throws.
            if (url.Contains("code="))
                return url.Substring(url.IndexOf("code=") + 5, 32);
            else
                return null;
        }
        /// <summary> 
        ///获取access_token
        /// </summary>
        /// <returns></returns>
        public CReToken Get_AccessToken(string code)
        {
            string url = string.Format("https://api.weixin.qq.com/sns/oauth2/access_token?appid={0}&secret={1}&code={2}&grant_type=authorization_code"
                , client_id, appKey, code);
            string repStr = MyHttpHelper.HttpNormalGet(url);
            // The JSON token reply maps onto CReToken by matching property names.
            CReToken user = JsonConvert.DeserializeObject<CReToken>(repStr);
            // An empty CReToken, with every field null, signals failure, so callers must test
            // access_token rather than test for null.
            if (!string.IsNullOrEmpty(user.access_token))
                return user;
            else
                return new CReToken();
        }

        /// <summary>
        /// 获取用户OpenId
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        public string Get_OpenID(string access_token)
        {
            var url = "https://graph.qq.com/oauth2.0/me?access_token=" + access_token;
            // Same JSONP unwrapping as in CLoginQQ: the callback( ... ); wrapper is removed before
            // openid is read.
            var res = MyHttpHelper.HttpNormalGet(url).Replace("callback(", "").Replace(");", "");
            QQCallBack model = JsonConvert.DeserializeObject<QQCallBack>(res);
            return model.openid;
        }

       /// <summary>
        /// 获取用户信息
       /// </summary>
       /// <param name="access_token">凭证</param>
       /// <param name="open_id">用户ID</param>
       /// <returns></returns>
        public UserOpenWX Get_userInfo(string access_token, string open_id)
        {
            var url = string.Format("https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}", access_token, open_id);
            var str = MyHttpHelper.HttpNormalGet(url);
            UserOpenWX user = JsonConvert.DeserializeObject<UserOpenWX>(str);
            // The reply is parsed a second time because privilege is a JSON array that gets
            // flattened into one string.
            JObject jo = JObject.Parse(str);
            if (jo != null)
            {
                JArray ja = jo["privilege"] as JArray;
                if (ja != null && ja.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (JToken jt in ja)
                    {
                        // Joins the entries with '_', so ["A","B"] gives A_B once the trailing
                        // separator is removed. When the array is missing or empty, privileges
                        // keeps its deserialized value.
                        sb.Append(jt.Value<string>() + "_");
                    }
                    sb.Remove(sb.Length - 1, 1);
                    user.privileges = sb.ToString();
                }
            }
            return user;

        }

    }
}
