/*
 * Signs a user in with Google and fills a UserOpenWX with the account id and email. Two routes
 * exist: the older helpers build an implicit-flow URL (response_type=token), cut access_token out
 * of the redirect URL and look it up at the tokeninfo endpoint, while GetInfo runs an
 * authorization-code flow with PKCE through a temporary loopback HTTP listener. GetInfo calls
 * performCodeExchange, which calls userinfoCall, and within this class only userinfoCall assigns
 * the public user field, so a caller reads user after GetInfo returns. GetInfo blocks the calling
 * thread until the browser redirect arrives. Get_OpenID and Get_userInfo query QQ and WeChat
 * endpoints rather than Google.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

using LorroRix.Helper;
using Newtonsoft.Json;
using System.Net.Sockets;

using Newtonsoft.Json.Linq;
using System.Diagnostics;


namespace LorroRix
{
    class CLoginGoogle
    {
        static string state = "test";
        /// <summary>
        /// client_id and appKey are the OAuth client credentials; both code exchanges below send
        /// the secret along with the code.
        /// </summary>
        static string client_id = "YOUR_GOOGLE_CLIENT_ID";
        static string appKey = "YOUR_GOOGLE_CLIENT_SECRET";
        static string Return_url = "https://www.notes-login.example/oauth2callback";

        public static string GetUrl()
        {
            string url = String.Format(
                 "https://accounts.google.com/o/oauth2/v2/auth?scope=email%20https://www.googleapis.com/auth/plus.me&include_granted_scopes=true&state=state_parameter_passthrough_value&redirect_uri={0}&response_type=token&client_id={1}",
                 Return_url,
                 client_id
                   );
            return url;
        }
        public string Get_Code(string url)
        {
            // Only a URL that starts with Return_url counts as the redirect; any other navigation
            // yields null.
            if (url.StartsWith(Return_url))
            {
                string pattern = "access_token=";
                int pos1 = url.IndexOf(pattern);
                // A return without a token (the user refused, say) carries no code.
                if (pos1 < 0)
                    return null;
                int pos2 = url.IndexOf("&", pos1 + pattern.Length);
                if (pos2 < 0)
                    pos2 = url.Length;
                // For "...#access_token=t1&token_type=Bearer" the token spans from just after
                // "access_token=" to the '&', giving "t1"; with no '&' it runs to the end.
                return url.Substring(pos1 + pattern.Length, (pos2 - pos1 - pattern.Length));
            }
            else
                return null;
        }

        public CReToken Get_AccessToken(string code)
        {
            string url = String.Format(
              "https://accounts.google.com/o/oauth2/token?code={0}&client_id={1}&client_secret={2}&redirect_uri={3}&grant_type=authorization_code",
              code, client_id, appKey, Return_url
              );
            // Code, secret and redirect URI are all built into the URL handed to HttpNormalPost; a
            // reply with an empty or missing access_token gives an empty CReToken instead.
            string strResult = MyHttpHelper.HttpNormalPost(url);
            CReToken result = JsonConvert.DeserializeObject<CReToken>(strResult);
            if (!String.IsNullOrEmpty(result.access_token))
                return result;
            else
                return new CReToken();
        }
        public UserOpenWX Get_AccessTokenAndOpenId(string code)
        {
            // The code argument is sent as access_token, so it must be the token cut out by
            // Get_Code, not an authorization code.
            string url = String.Format(
                "https://www.googleapis.com/oauth2/v2/tokeninfo?access_token={0}",
                code
                );
            UserOpenWX user = new UserOpenWX();
            string strResult = MyHttpHelper.HttpNormalGet(url);
            CReToken result = JsonConvert.DeserializeObject<CReToken>(strResult);

            JObject jo = JObject.Parse(strResult);
            string users_id = jo.Value<string>("user_id");
            string email = jo.Value<string>("email");

            user.unionid = users_id;
            user.openid = users_id;
            // tokeninfo gives no gender, so sex is fixed at "0" and the email is used as the
            // nickname.
            user.sex = "0";
            user.nickname = email;
            return user;
        }
        public string Get_OpenID(string access_token)
        {
            string url = "https://graph.qq.com/oauth2.0/me?access_token=" + access_token;
            // The reply is wrapped as callback( ... ); so the wrapper text is stripped before JSON
            // parsing.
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
                    // Privileges are joined with '_' and the trailing one removed, so ["a","b"]
                    // becomes "a_b"; the Count check means Remove never runs on an empty builder.
                    sb.Remove(sb.Length - 1, 1);
                    WXUser.privileges = sb.ToString();
                }
            }
            return WXUser;
        }
        #region  google登录
        const string authorizationEndpoint = "https://accounts.google.com/o/oauth2/v2/auth";
        const string tokenEndpoint = "https://www.googleapis.com/oauth2/v4/token";
        const string userInfoEndpoint = "https://www.googleapis.com/oauth2/v3/userinfo";
        public Thread tLogin = null;
        public UserOpenWX user = null;
        public static int GetRandomUnusedPort()
        {
            // Binding to port 0 lets the OS choose a free loopback port; the listener is stopped
            // at once so the HttpListener in GetInfo can take that port number.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
        public void GetInfo()
        {
            // state and code_verifier are each 32 random bytes, which encode to 43 base64url
            // characters; the challenge is the SHA-256 of the verifier, also 43 characters, and
            // S256 tells Google to check it against the verifier sent later in
            // performCodeExchange.
            string state = randomDataBase64url(32);
            string code_verifier = randomDataBase64url(32);
            string code_challenge = base64urlencodeNoPadding(sha256(code_verifier));
            string code_challenge_method = "S256";

            // The URI ends with '/', which HttpListener requires of a prefix, and the same string
            // is both the listener prefix and the redirect_uri, so the browser redirect lands on
            // this process.
            string redirectURI = string.Format("http://{0}:{1}/", IPAddress.Loopback, GetRandomUnusedPort());

            System.Net.HttpListener http = new System.Net.HttpListener();
            http.Prefixes.Add(redirectURI);
            // The listener starts before the browser opens so the redirect cannot arrive while
            // nothing is listening.
            http.Start();

            string authorizationRequest = string.Format("{0}?response_type=code&scope=openid%20profile%20email&redirect_uri={1}&client_id={2}&state={3}&code_challenge={4}&code_challenge_method={5}",
                authorizationEndpoint,
                System.Uri.EscapeDataString(redirectURI),
                client_id,
                state,
                code_challenge,
                code_challenge_method);

            // Process.Start with a URL hands it to the default browser, where the user signs in.
            System.Diagnostics.Process.Start(authorizationRequest);

            // GetContext accepts a single request; reading task.Result blocks this thread until
            // the redirect arrives, with no timeout.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => http.GetContext());

            var response = task.Result.Response;
            // The browser is answered with a short page that refreshes after 10 seconds before the
            // query is checked, so it gets a reply even when sign-in failed.
            string responseString = "<html><head><meta http-equiv='refresh' content='10;url=https://google.com'></head><body>Please return to the app.</body></html>";
            var buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
            response.ContentLength64 = buffer.Length;
            var responseOutput = response.OutputStream;
            responseOutput.Write(buffer, 0, buffer.Length);
            responseOutput.Close();
            // The listener serves only this one request; the query string stays readable from
            // task.Result after Stop.
            http.Stop();
            Console.WriteLine("HTTP server stopped.");
            // An error parameter means the authorization was refused or failed; it is only logged
            // and user is left unchanged.
            if (task.Result.Request.QueryString.Get("error") != null)
            {
                WriteLog.Write("登录异常", String.Format("OAuth authorization error: {0}.", task.Result.Request.QueryString.Get("error")));
            }
            else if (task.Result.Request.QueryString.Get("code") == null
                || task.Result.Request.QueryString.Get("state") == null)
            {
                WriteLog.Write("登录异常", "Malformed authorization response. " + string.Join(",", task.Result.Request.QueryString.AllKeys));
            }
            else
            {
                // extracts the code
                var code = task.Result.Request.QueryString.Get("code");
                var incoming = task.Result.Request.QueryString.Get("state");

                // Compares the receieved state to the expected value, to ensure that
                // this app made the request which resulted in authorization.
                if (incoming != state)
                {
                    WriteLog.Write("登录异常", String.Format("Received request with invalid state ({0})", incoming));
                }
                else
                    performCodeExchange(code, code_verifier, redirectURI);
            }
        }

        private void performCodeExchange(string code, string code_verifier, string redirectURI)
        {
            // The verifier matching the earlier challenge and the client secret go in the form
            // body; only the redirect URI is escaped, and it must equal the one sent in the
            // authorization request.
            string tokenRequestBody = string.Format("code={0}&redirect_uri={1}&client_id={2}&code_verifier={3}&client_secret={4}&scope=&grant_type=authorization_code",
                code,
                System.Uri.EscapeDataString(redirectURI),
                client_id,
                code_verifier,
                appKey
                );

            // sends the request
            System.Net.HttpWebRequest tokenRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(tokenEndpoint);
            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";
            tokenRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            // The body is ASCII-encoded and ContentLength must equal its byte count before the
            // request stream is written.
            byte[] byteBody = Encoding.ASCII.GetBytes(tokenRequestBody);
            tokenRequest.ContentLength = byteBody.Length;
            Stream stream = tokenRequest.GetRequestStream();

            stream.Write(byteBody, 0, byteBody.Length);
            stream.Close();

            try
            {
                // gets the response
                WebResponse tokenResponse = tokenRequest.GetResponse();
                using (StreamReader reader = new StreamReader(tokenResponse.GetResponseStream()))
                {
                    // reads response body
                    string responseText = reader.ReadToEnd();
                    Dictionary<string, string> tokenEndpointDecoded = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);

                    // The indexer throws KeyNotFoundException if the reply lacks access_token;
                    // only WebException is caught here, so that exception reaches GetInfo's
                    // caller.
                    string access_token = tokenEndpointDecoded["access_token"];

                    // userinfoCall runs inside this try, so a WebException from the user-info
                    // request is logged here too.
                    userinfoCall(access_token);
                }
            }
            catch (WebException ex)
            {
                WriteLog.Write("登录异常", ex);
                // ProtocolError means Google answered with an HTTP error status; its body is then
                // read from ex.Response.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {
                        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            // reads response body
                            string responseText = reader.ReadToEnd();
                        }
                    }
                }
            }
        }

        private void userinfoCall(string access_token)
        {
            // builds the  request
            System.Net.HttpWebRequest userinfoRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(userInfoEndpoint);
            userinfoRequest.Method = "GET";
            // The token is sent as a Bearer Authorization header.
            userinfoRequest.Headers.Add(string.Format("Authorization: Bearer {0}", access_token));
            userinfoRequest.ContentType = "application/x-www-form-urlencoded";
            userinfoRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

            // gets the response
            WebResponse userinfoResponse = userinfoRequest.GetResponse();
            using (StreamReader reader = new StreamReader(userinfoResponse.GetResponseStream()))
            {
                // reads response body
                string responseText = reader.ReadToEnd();
                // user is replaced with a fresh object before parsing, so a parse failure leaves
                // an empty user rather than the previous one.
                user = new UserOpenWX();
                JObject jo = JObject.Parse(responseText);
                // sub is the Google account id and becomes both openid and unionid; sex is fixed
                // at "0" and locale is stored in country.
                string users_id = jo.Value<string>("sub");
                string email = jo.Value<string>("email");

                user.unionid = users_id;
                user.openid = users_id;
                user.sex = "0";
                user.nickname = email;
                user.country = jo.Value<string>("locale");
            }
        }
        public static string randomDataBase64url(uint length)
        {
            // Bytes come from a cryptographic RNG because they serve as the state and the PKCE
            // verifier.
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            byte[] bytes = new byte[length];
            rng.GetBytes(bytes);
            return base64urlencodeNoPadding(bytes);
        }

        public static byte[] sha256(string inputString)
        {
            // ASCII is lossless here because a base64url verifier holds only ASCII characters.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(inputString);
            System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();
            return sha256.ComputeHash(bytes);
        }

        public static string base64urlencodeNoPadding(byte[] buffer)
        {
            // Example: bytes {0xFB, 0xFF} encode to "+/8=" and come out as "-_8".
            string base64 = Convert.ToBase64String(buffer);

            // Converts base64 to base64url.
            base64 = base64.Replace("+", "-");
            base64 = base64.Replace("/", "_");
            // Strips padding.
            base64 = base64.Replace("=", "");

            return base64;
        }
        #endregion
    }
}
