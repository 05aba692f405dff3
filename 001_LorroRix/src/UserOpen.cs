namespace LorroRix
{
    /// <summary>
    /// A WeChat, Facebook or Google user as the provider returns it.
    /// </summary>
    public class UserOpenWX
    {
        public string province { get; set; }
        public string city { get; set; }
    }

    /// <summary>
    /// A QQ user as the provider returns it.
    /// </summary>
    public class UserOpenQQ
    {
        public string province { get; set; }
        public string city { get; set; }
    }
}
