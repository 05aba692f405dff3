// Stand-in for the Qiniu cloud storage SDK (not served here): only the members that CQiNiu calls.
// An upload is kept under its key in a local folder (the system temp folder, qiniu/<bucket>/<key>)
// instead of the cloud bucket; a token whose scope is not bucket:key, or that has expired, is
// refused with 401, and an upload that cannot be stored answers 500.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Qiniu.Util
{
    public class Mac
    {
        public string AccessKey { get; }
        public string SecretKey { get; }

        public Mac(string accessKey, string secretKey)
        {
            AccessKey = accessKey;
            SecretKey = secretKey;
        }
    }

    public static class Auth
    {
        // accessKey:sign:policy, the policy and its HMAC-SHA1 sign in URL-safe base64.
        public static string CreateUploadToken(Mac mac, string jsonPolicy)
        {
            string policy = UrlSafeBase64(Encoding.UTF8.GetBytes(jsonPolicy));
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(mac.SecretKey)))
                return mac.AccessKey + ":" + UrlSafeBase64(hmac.ComputeHash(Encoding.UTF8.GetBytes(policy))) + ":" + policy;
        }

        internal static string UrlSafeBase64(byte[] data) => Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');

        internal static string PolicyOf(string token)
        {
            string[] parts = token.Split(':');
            return Encoding.UTF8.GetString(Convert.FromBase64String(parts[parts.Length - 1].Replace('-', '+').Replace('_', '/')));
        }
    }
}

namespace Qiniu.Http
{
    public class HttpResult
    {
        public int Code { get; set; }
    }
}

namespace Qiniu.Storage
{
    using Qiniu.Http;
    using Qiniu.Util;

    public class PutPolicy
    {
        [JsonProperty("scope")]
        public string Scope { get; set; }

        [JsonProperty("deadline")]
        public long Deadline { get; set; }

        [JsonProperty("deleteAfterDays")]
        public int DeleteAfterDays { get; set; }

        public void SetExpires(int seconds)
        {
            Deadline = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + seconds;
        }

        public string ToJsonString() => JsonConvert.SerializeObject(this);
    }

    public enum ChunkUnit
    {
        U1024K = 1024 * 1024
    }

    public class Zone
    {
        public static readonly Zone ZONE_CN_South = new Zone();
    }

    public class Config
    {
        public Zone Zone { get; set; }
        public bool UseHttps { get; set; }
        public bool UseCdnDomains { get; set; }
        public ChunkUnit ChunkSize { get; set; }
    }

    public class FormUploader
    {
        /// <summary>
        /// The config is kept but never read, so zone, HTTPS, CDN domains and chunk size change
        /// nothing in this stub; the real uploader picks its upload host from the zone.
        /// </summary>
        readonly Config config;

        public FormUploader(Config config)
        {
            this.config = config;
        }

        public HttpResult UploadFile(string localFile, string saveKey, string token, object extra)
        {
            return UploadData(File.ReadAllBytes(localFile), saveKey, token, extra);
        }

        public HttpResult UploadData(byte[] data, string key, string token, object extra)
        {
            // Only the policy part of the token is read here: its sign is never checked and the
            // extra argument is ignored, while the real service rejects a token whose sign does
            // not match the secret key.
            JObject policy = JObject.Parse(Auth.PolicyOf(token));
            string scope = (string)policy["scope"];
            int colon = scope.IndexOf(':');
            if (colon < 0 || scope.Substring(colon + 1) != key || (long)policy["deadline"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                return new HttpResult { Code = 401 };
            try
            {
                string dir = Path.Combine(Path.GetTempPath(), "qiniu", scope.Substring(0, colon));
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, key), data);
                return new HttpResult { Code = 200 };
            }
            catch (Exception)
            {
                return new HttpResult { Code = 500 };
            }
        }
    }
}
