/*
 * Implements the QQ OAuth 2.0 authorization-code sign-in. GetUrl builds the authorize address a
 * browser opens, and Get_Code extracts the code from the redirected address. Get_AccessToken
 * exchanges that code for a token, and Get_OpenID or Get_UnionID, then Get_userInfo, identify the
 * user. The calls must follow that order, because each step uses the previous step's output, and
 * every request goes through MyHttpHelper.HttpNormalGet. Replies are read either by fixed-length
 * slicing or by Json.NET after the JSONP wrapper is removed.
 */
using System;
using System.Linq;
using LorroRix.Helper;
using Newtonsoft.Json;

namespace LorroRix
{
    //QQ登录注册
    internal class CLoginQQ
    {
        /// <summary>
        /// client_id also serves as oauth_consumer_key in Get_userInfo. Return_url is sent as
        /// redirect_uri in both the authorize and the token requests, and state is a fixed value
        /// sent unchanged.
        /// </summary>
        public static string client_id = "YOUR_QQ_APP_ID";
        public static string appKey = "YOUR_QQ_APP_KEY";
        public static string Return_url ="http://login.notes-sample.example/login";
        public static string state = "test";
       /// <summary>
       /// 获取URL访问地址  
       /// </summary>
       /// <returns></returns>
        public static string GetUrl()
        {
            // The redirect URI is encoded with CMethod.EncodeStr because it is placed inside the
            // query string.
            string url = string.Format("https://graph.qq.com/oauth2.0/authorize?response_type=code&client_id={0}&redirect_uri={1}&state={2}",
             client_id,
             CMethod.EncodeStr(Return_url),
             state);
            return url;
        }
     
        //      回调后会返回  code  state 
        //      code的参数值需要在10分钟内，用APPID，APPKEY，redirecturi和code一起换取accesstoken
        
        /// <summary>
        /// 获取授权码
        /// </summary>
        /// <param name="url">在浏览器中打开得到的Url</param>
        /// <returns></returns>
        public string Get_Code(string url)
        {
            // Takes exactly the 32 characters after 'code='. If fewer remain, Substring throws
            // ArgumentOutOfRangeException; null means no code was present.
            if (url.Contains("code="))
                return url.Substring(url.IndexOf("code=") + 5, 32);
            else
                return null;
        }
        /// <summary> 
        ///获取access_token  https://graph.qq.com/oauth2.0/token?grant_type=authorization_code
        ///&client_id=YOUR_APPID&client_secret=YOUR_APPKEY&code=YOUR_AUTHORIZATION_CODE
        ///&state=YOUR_CLIENT_STATE_HASH&redirect_uri=CALLBACK_URI
        /// </summary>
        /// <returns></returns>
        public string Get_AccessToken(string code)
        {
            string url = string.Format("https://graph.qq.com/oauth2.0/token?grant_type=authorization_code&client_id={0}&client_secret={1}&code={2}&state={3}&redirect_uri={4}",
                client_id, appKey, code, state, Return_url);
            string repStr = MyHttpHelper.HttpNormalGet(url);
            // The token reply is read as text, not JSON. The 32 characters after 'access_token='
            // are returned, and '' signals that no token came back.
            if (repStr.Contains("access_token="))
            {
                return repStr.Substring(repStr.IndexOf("access_token=") + 13, 32);
            }
            else
                return "";
        }

        /// <summary>
        /// 获取用户OpenId
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        public string Get_OpenID(string access_token)
        {
            var url = "https://graph.qq.com/oauth2.0/me?access_token=" + access_token;
            // The reply is JSONP, such as callback( {...} ); removing the wrapper leaves plain
            // JSON for Json.NET.
            var res = MyHttpHelper.HttpNormalGet(url).Replace("callback(", "").Replace(");", "");
            QQCallBack model = JsonConvert.DeserializeObject<QQCallBack>(res);
            return model.openid;
        }

        /// <summary>
        /// 获取用户UnionID
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        public QQCallBackUnion Get_UnionID(string access_token)
        {
            // unionid=1 asks the same endpoint to include the union ID in its reply.
            var url = string.Format("https://graph.qq.com/oauth2.0/me?access_token={0}&unionid=1", access_token);
            var res = MyHttpHelper.HttpNormalGet(url).Replace("callback(", "").Replace(");", "");
            return JsonConvert.DeserializeObject<QQCallBackUnion>(res);
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="access_token">凭证</param>
        /// <param name="open_id">用户ID</param>
        /// <returns></returns>
        public UserOpenQQ Get_userInfo(string access_token, string open_id)
        {
            // format=json requests a JSON reply, which is mapped straight onto UserOpenQQ.
            var url = string.Format("https://graph.qq.com/user/get_user_info?oauth_consumer_key={0}&access_token={1}&openid={2}&format=json", client_id, access_token, open_id);
            var str = MyHttpHelper.HttpNormalGet(url);
            return JsonConvert.DeserializeObject<UserOpenQQ>(str);
                
        }

    }
}
