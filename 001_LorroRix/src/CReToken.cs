/*
 * Holds the WeChat access-token reply that CLoginWX.Get_AccessToken deserializes. Property names
 * match the JSON keys, and expires_in is kept as text.
 */
using LorroRix.Helper;
using Newtonsoft.Json;
namespace LorroRix
{
    /// <summary>
    /// 微信返回token实体类
    /// </summary>
    internal class CReToken
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
        public string openid { get; set; }
        public string scope { get; set; }
        public string unionid { get; set; }
    }
}
