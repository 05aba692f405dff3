namespace LorroRix
{
    /// <summary>
    /// A WeChat, Facebook or Google user as the provider returns it.
    /// </summary>
    public class UserOpenWX
    {
        public string openid { get; set; }
        public string unionid { get; set; }
        public string nickname { get; set; }
        /// <summary>
        /// 1 male, 2 female, 0 unknown.
        /// </summary>
        public string sex { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        /// <summary>
        /// The privilege list joined with "_".
        /// </summary>
        public string privileges { get; set; }
    }

    /// <summary>
    /// A QQ user as the provider returns it.
    /// </summary>
    public class UserOpenQQ
    {
        public string nickname { get; set; }
        /// <summary>
        /// "男" or "女".
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        /// The 100x100 head image.
        /// </summary>
        public string figureurl_qq_2 { get; set; }
        public string province { get; set; }
        public string city { get; set; }
    }

    /// <summary>
    /// The provider's answer that names the signed-in user.
    /// </summary>
    public class QQCallBack
    {
        public string openid { get; set; }
    }

    public class QQCallBackUnion
    {
        public string openid { get; set; }
        public string unionid { get; set; }
    }
}
