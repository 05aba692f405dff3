using System;
using System.IO;
using System.Net;
using System.Text;

namespace LorroRix.Helper
{
    /// <summary>
    /// The HTTP calls of the service layer. Each answers the response text, or an empty string on
    /// any failure, as CDBNet's own helpers do. The JSON calls carry the headers that YInfo sends:
    /// timestamp, app version and the user's token.
    /// </summary>
    public static class MyHttpHelper
    {
        public static string HttpGet(string url)
        {
            return Send("GET", url, null, null, null);
        }

        /// <summary>
        /// A plain GET, for the sign-in providers' pages.
        /// </summary>
        public static string HttpNormalGet(string url)
        {
            return HttpGet(url);
        }

        /// <summary>
        /// The parameters are in the URL, so the body is empty.
        /// </summary>
        public static string HttpPost(string url)
        {
            return Send("POST", url, "", "application/x-www-form-urlencoded;charset=utf-8", null);
        }

        /// <summary>
        /// A plain POST, for the sign-in providers' pages.
        /// </summary>
        public static string HttpNormalPost(string url)
        {
            return HttpPost(url);
        }

        public static string HttpPostJsonAndHeader(string url, string jsonParas, string token)
        {
            return Send("POST", url, jsonParas, "application/json", token ?? "");
        }

        /// <summary>
        /// A GET carries no body, so only the headers go with it.
        /// </summary>
        public static string HttpGetJsonAndHeader(string url, string jsonParas, string token)
        {
            return Send("GET", url, null, "application/json", token ?? "");
        }

        private static string Send(string method, string url, string body, string contentType, string token)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                if (contentType != null)
                    request.ContentType = contentType;
                if (token != null)
                {
                    request.Headers.Add("X-Dalsara-Timestamp", CMethod.GetTimeStamp(DateTime.Now).ToString());
                    request.Headers.Add("X-Dalsara-AppVersion", YInfo.CMethod.versionAndType);
                    request.Headers.Add("X-Dalsara-Authorization", token);
                }
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentLength = bytes.Length;
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(bytes, 0, bytes.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return response.StatusCode == HttpStatusCode.OK ? reader.ReadToEnd() : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
