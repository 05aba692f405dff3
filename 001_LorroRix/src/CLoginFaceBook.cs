/*
 * Builds Facebook sign-in URLs, cuts a code or token out of a returned URL, and turns that token
 * into a user record through Graph API calls signed with the app's id and secret. GetUrl asks for
 * response_type=token, so the redirect carries the token in the URL itself; Get_TokenNew or
 * Get_Code extracts it, and the result is passed as the code argument of Get_AccessTokenAndOpenId
 * or Get_AccessToken. Both of those first ask debug_token for the user id and then fetch that
 * user's profile. Get_OpenID and Get_userInfo query QQ and WeChat endpoints rather than Facebook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LorroRix.Helper;
using Newtonsoft.Json;
using System.Net.Sockets;

using Newtonsoft.Json.Linq;
namespace LorroRix
{
    class CLoginFaceBook
    {
        static string state = "test";
        /// <summary>
        /// These settings are static and shared by all instances; client_id and appKey are joined
        /// as id|secret to form the app access token used in the Graph calls below.
        /// </summary>
        static string client_id = "YOUR_FACEBOOK_APP_ID";
        static string appKey = "YOUR_FACEBOOK_APP_SECRET";
        static string Return_url = "http://login.notes-login.example";


        public static string GetUrl()
        {
            string url = String.Format(
                 "https://www.facebook.com/v2.9/dialog/oauth?client_id={0}&display=popup&response_type=token&redirect_uri={1}",
                 client_id,
                 Return_url
                   );
            return url;
        }
        public string Get_Code(string url)
        {
            if (url.Contains("code="))
            {
                // The code runs to the next parameter or to the end of the URL.
                int pos = url.IndexOf("code=") + 5;
                // For "...?code=ab12&state=x" pos lands just past the 5 characters of "code=", end
                // finds the '&', and the result is "ab12".
                int end = url.IndexOf("&", pos);
                return url.Substring(pos, (end < 0 ? url.Length : end) - pos);
            }
            else
                return null;
        }
        public string Get_TokenNew(string url)
        {
            if (url.Contains("token="))
            {
                // The token runs to the next parameter (expires_in and the like) or to the end.
                int pos = url.IndexOf("token=");
                int end = url.IndexOf("&", pos);
                // "token=" also matches inside "access_token=", so for
                // "#access_token=abc&expires_in=60" pos lands on "token=", skipping its 6
                // characters and stopping at '&' gives "abc".
                return url.Substring(pos + 6, (end < 0 ? url.Length : end) - pos - 6);

            }
            else
                return null;
        }
        public UserOpenWX Get_AccessTokenAndOpenId(string code)
        {
            string url = String.Format(
                "https://graph.facebook.com/debug_token?access_token={0}|{1}&input_token={2}",
                client_id, appKey, code
                );
            string strResult = MyHttpHelper.HttpNormalGet(url);
            CReToken result = JsonConvert.DeserializeObject<CReToken>(strResult);

            JObject jo = JObject.Parse(strResult);
            JToken data = jo["data"];
            // The code argument is the user token being inspected; data.user_id from the
            // debug_token reply becomes both openid and unionid, and names the profile fetched
            // next.
            string users_id = data.Value<string>("user_id");

            url = String.Format(
                "https://graph.facebook.com/{0}?fields=id,name,gender,friends&access_token={1}|{2}",
                users_id, client_id, appKey
                );
            string strResult2 = MyHttpHelper.HttpNormalGet(url);
            if (!string.IsNullOrWhiteSpace(strResult2))
            {
                JObject jo2 = JObject.Parse(strResult2);
                UserOpenWX user = JsonConvert.DeserializeObject<UserOpenWX>(strResult2);
                user.unionid = users_id;
                user.openid = users_id;
                // "male" maps to "1"; any other gender, including a missing one, maps to "2".
                user.sex = (string)jo2["gender"] == "male" ? "1" : "2";
                user.nickname = jo2["name"].ToString();
                return user;
            }
            else
            {
                // A blank profile reply yields null rather than a partially filled user.
                return null;
            }

        }
        public CReToken Get_AccessToken(string code)
        {
            string url = String.Format(
                "https://graph.facebook.com/debug_token?access_token={0}|{1}&input_token={2}",
                client_id, appKey, code
                );
            string strResult = MyHttpHelper.HttpNormalGet(url);
            CReToken result = JsonConvert.DeserializeObject<CReToken>(strResult);

            JObject jo = JObject.Parse(strResult);
            JToken data = jo["data"];
            string users_id = data.Value<string>("user_id");

            url = String.Format(
                "https://graph.facebook.com/{0}?fields=id,name,gender,friends&access_token={1}|{2}",
                users_id, client_id, appKey
                );
            string strResult2 = MyHttpHelper.HttpNormalGet(url);
            // Success needs both a non-blank profile reply and a parsed debug_token reply; the
            // passed-in token is then stored as access_token and the user id as both ids,
            // otherwise an empty CReToken comes back.
            if (!string.IsNullOrWhiteSpace(strResult2) && result != null)
            {
                result.openid = users_id;
                result.unionid = users_id;
                result.access_token = code;
                return result;
            }
            return new CReToken();
        }
        public string Get_OpenID(string access_token)
        {
            string url = "https://graph.qq.com/oauth2.0/me?access_token=" + access_token;
            // The reply is wrapped as callback( ... ); so the wrapper text is stripped before it
            // is parsed as JSON.
            string strResult = MyHttpHelper.HttpNormalGet(url).Replace("callback(", "").Replace(");", "");
            QQCallBack result = JsonConvert.DeserializeObject<QQCallBack>(strResult);
            return result.openid;
        }
        /**
     * 获取用户信息
     */
        public UserOpenWX Get_userInfo(string access_token, string open_id)
        {
            string url = String.Format(
                "https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}",
                access_token, open_id
                );
            string srt = MyHttpHelper.HttpNormalGet(url);
            UserOpenWX WXUser = JsonConvert.DeserializeObject<UserOpenWX>(srt);
            JObject jo = JObject.Parse(srt);
            if (jo != null)
            {
                JArray privilege = jo["privilege"] as JArray;
                if (privilege != null && privilege.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in privilege)
                    {
                        sb.Append(item.Value<string>() + "_");
                    }
                    // Privileges are joined with '_' and the trailing one dropped, so ["a","b"]
                    // becomes "a_b"; the Count check keeps Remove from running on an empty
                    // builder.
                    sb.Remove(sb.Length - 1, 1);
                    WXUser.privileges = sb.ToString();
                }
            }
            return WXUser;
        }
    }
}
