/*
 * Holds the program's fixed strings. The static fields are setting key names, the site address and
 * the executable names, read without an instance. The instance fields are Chinese user-interface
 * texts, so a CString object must be created to read them. They are grouped in pairs for states
 * that the interface toggles between.
 */
namespace LorroRix
{
    class CString
    {
        public static string Url = "www.desknote.example";
        /// <summary>
        /// Section name under which the ini-prefixed key names below are grouped.
        /// </summary>
        public static string iniSection = "Setting";
        public static string iniWidth = "Width";
        public static string iniHeight = "Height";
        public static string iniLeft = "Left";
        public static string iniTop = "Top";
        public static string iniState = "State";
        public static string iniPin = "Pin";
        public static string iniSerial = "Num";
        public static string iniAutoRun = "AutoRun";
        /// <summary>
        /// The .lnk form below is this name plus the extension that a shortcut file name needs.
        /// </summary>
        public static string ExeName = "小黄条";
        public static string ExeLnkName = "小黄条.lnk";
        public static string iniHotkey1 = "Hotkey1";
        public static string iniHotkey2 = "Hotkey2";
        public static string iniFont = "Font";
        public static string iniFontSize = "FontSize";
        public static string iniFontColor = "FontColor";
        public static string iniMargin = "Margin";
        public static string iniSorption = "Sorption";
        public static string iniProxy = "Proxy";
        public static string iniChangeImg = "ChangeImg";
        /// <summary>
        /// The five mask keys are numbered separately, one per mask.
        /// </summary>
        public static string iniMask1 = "Mask1";
        public static string iniMask2 = "Mask2";
        public static string iniMask3 = "Mask3";
        public static string iniMask4 = "Mask4";
        public static string iniMask5 = "Mask5";

        /// <summary>
        /// In these pairs the No variant means different things. For login it is the logged-out
        /// text, while for pinning and embedding it is the text of the cancel action.
        /// </summary>
        public string tipUserLoginNo = "未登录，登陆后可实时多端同步数据";
        public string tipUserLogin = "已登录，使用QQ名";

        public string tipPinTopNo = "取消置顶";
        public string tipPinTop = "置顶";

        public string tipRefresh = "同步数据";
        public string tipClose = "关闭";
        public string loginTitle = "登录";

        /// <summary>
        /// These two texts stay in English, unlike the other texts here.
        /// </summary>
        public string tipDone = "Done";
        public string tipToDo = "ToDo";

        public string tipUrl = "官方网站";

        public string tipStartRun = "开机启动";
        public string tipStartRunCancel = "取消开机启动";
        public string exitLogin = "退出登录";
        public string exit = "退出程序";
        /// <summary>
        /// Label of the exit choice that also clears the data.
        /// </summary>
        public string exitClear = "清空数据并退出程序";

        public string tipInset = "嵌入桌面";
        public string tipInsetNo = "取消嵌入桌面";

        public string tipSetting = "设置";
        public string txtSyncIng = "正在同步中... ";
        public string txtSyncDone = "同步完成";
    }
}
