/*
 * Supplies user-interface text in two ways, both driven by one language index. For the keys named
 * by the public string fields, GetTxt looks the text up in the INI section "language" plus that
 * index. GetLanFromEnum instead returns hard-coded Chinese or English pairs, chosen by whether the
 * index is 0. GetLanUsingIndex takes the index from the saved lanUsing value, which WriteLanUsing
 * writes, or failing that from the thread culture. GetLans lists the languages the INI declares,
 * and WriteIniNew writes the bundled Set.ini only when that list is empty. All INI access goes
 * through the shared CState.ini object.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Threading;

namespace LorroRix
{
    /// <summary>
    /// Keeps no state besides the section prefix, which nothing here changes. Every call rereads
    /// CState.ini, so an index written by WriteLanUsing takes effect on the next lookup without
    /// building a new object.
    /// </summary>
    class CLanguage
    {
        /// <summary>
        /// Each of these fields holds its own name as its value. It is a key for GetTxt, not
        /// display text: strLogin, for example, is looked up as key "strLogin" in language0 or
        /// language1, depending on the active index.
        /// </summary>
        public string strLanguage = "strLanguage";
        public string strSetting = "strSetting";
        public string strsync = "strsync";

        /// <summary>
        /// Numbered groups pair an unnumbered key with keys counted from 0, such as strPos with
        /// strPos0, strPos1 and strPos2. The INI language sections need entries under exactly these
        /// names for GetTxt to find them.
        /// </summary>
        public string strPos = "strPos";
        public string strPos0 = "strPos0";
        public string strPos1 = "strPos1";
        public string strPos2 = "strPos2";

        public string strSkin = "strSkin";
        public string strSkin0 = "strSkin0";
        public string strSkin1 = "strSkin1";
        public string strSkin2 = "strSkin2";

        /// <summary>
        /// This group has only the unnumbered key and strAutoRun1, with no key ending in 0.
        /// </summary>
        public string strAutoRun = "strAutoRun";
        public string strAutoRun1 = "strAutoRun1";

        public string strLoginSignUp = "strLoginSignUp";
        public string strLogin = "strLogin";
        public string strSignUp = "strSignUp";
        public string strEmailLogin = "strEmailLogin";
        public string strEmailSignUp = "strEmailSignUp";
        public string strEmailTip = "strEmailTip";
        public string strEnterNick = "strEnterNick";
        public string strEnterEmail = "strEnterEmail";
        public string strEnterPassword = "strEnterPassword";
        public string strEnterCheck = "strEnterCheck";
        public string strErrEmail = "strErrEmail";
        public string strErrPwdShort = "strErrPwdShort";

        public string strLoginWechat = "strLoginWechat";
        public string strLoginFacebook = "strLoginFacebook";
        public string strLoginGoogle = "strLoginGoogle";
        public string strMore = "strMore";
        public string strBack = "strBack";

        /// <summary>
        /// GetTxt and GetLans append a number to this prefix, giving "language0", "language1" and
        /// so on. The settings lanNum and lanUsing live in the plain "language" section, which is
        /// written as a literal instead of through this field.
        /// </summary>
        private string section = "language";
        public CLanguage() { }

        /// <summary>
        /// Looks up key in the section for the active language: "language0" for zh-CN and
        /// "language1" for every other culture.
        /// </summary>
        public string GetTxt(string key)
        {
            // The section name is rebuilt on every call, so text follows a new lanUsing at once. A
            // key missing from that section yields whatever IniReadValue returns for absent keys;
            // the other language is not tried.
            return CState.ini.IniReadValue(section + GetLanUsingIndex().ToString(), key);
        }

        /// <summary>
        /// Stores the index as lanUsing. Any value of 0 or more then overrides the culture test in
        /// GetLanUsingIndex, while a negative value brings the culture test back. The index is not
        /// checked against lanNum, so GetTxt reads whatever section "language" plus that number
        /// names.
        /// </summary>
        public void WriteLanUsing(int keyindex)
        {
            CState.ini.IniWriteInt("language", "lanUsing", keyindex);
        }

        /// <summary>
        /// Maps each declared language's index, as text, to its display name. It reads lanNum, then
        /// strLangLocal from sections language0 up to language(lanNum-1).
        /// </summary>
        public Dictionary<string, string> GetLans()
        { 
            Dictionary<string, string> dic = new Dictionary<string , string>();
            // A missing lanNum reads as 0. Like any value of 0 or less, it leaves the loop unrun
            // and the dictionary empty, and WriteIniNew treats that empty result as its signal.
            int intNum = CState.ini.IniReadInt("language", "lanNum", 0);
            for (int i = 0; i < intNum; i++)
            {
                // Keys are decimal index strings, the same numbers GetTxt appends to the section
                // prefix. For example, lanNum = 2 gives keys "0" and "1" with the names from
                // language0 and language1. Each i is distinct, so Add never meets a duplicate key.
                dic.Add(i.ToString(), CState.ini.IniReadValue(section + i.ToString(), "strLangLocal"));
            }
            return dic;
        }

        /// <summary>
        /// The language chosen in settings (lanUsing), once one is chosen. Until then only the
        /// exact culture name "zh-CN" selects Chinese (index 0). Any other name, including other
        /// Chinese cultures such as "zh-TW", falls through to index 1. The value comes from the
        /// current thread's CurrentCulture, so a thread with a different culture can get
        /// different text.
        /// </summary>
        public int GetLanUsingIndex()
        {
            // -1 is the default for an absent entry, so a fresh INI falls through to the culture
            // test.
            int lanUsing = CState.ini.IniReadInt("language", "lanUsing", -1);
            // There is no range check, so a saved index beyond the declared languages is still
            // returned.
            if (lanUsing >= 0) return lanUsing;
            string strlocal = Thread.CurrentThread.CurrentCulture.Name;
            if (strlocal == "zh-CN")
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Restores the bundled settings file when the current INI declares no languages. It writes
        /// the embedded Set resource as Set.ini in the folder CMethod.GetDocumentPath returns, in
        /// UTF-16 (Encoding.Unicode), replacing any file already there.
        /// </summary>
        public void WriteIniNew()
        {
            Dictionary<string, string> dic = GetLans();
            if (dic.Count == 0)
            {
                // Path.Combine joins the folder and file name, adding a separator only when the
                // folder does not end with one.
                string sFilepath = System.IO.Path.Combine(CMethod.GetDocumentPath(), "Set.ini");
                // File.WriteAllText creates or overwrites the file and throws if the folder is
                // missing or cannot be written. Nothing here catches that, so the exception
                // reaches the caller.
                System.IO.File.WriteAllText(sFilepath, LorroRix.Properties.Resources.Set, System.Text.Encoding.Unicode);
            }
            return;
        }

        /// <summary>
        /// Returns built-in text and uses the INI only to learn the index: Chinese when
        /// GetLanUsingIndex gives 0, English for every other value. A saved index of 2, say, gets
        /// the English strings here even though GetTxt would read section language2.
        /// </summary>
        public string GetLanFromEnum(EMulLanguage e)
        {
            // Stays at its initial value for any enum member without a case below, so an unlisted
            // member gives that value and no exception.
            string strTxt = "";
            // Computed once per call, so both branches below follow the same language.
            bool isChinese = GetLanUsingIndex() == 0;
            switch (e)
            {
                // Each case assigns one of two literals. Several English texts are shared: Exit
                // and loginExit both give "SignOut", and login, tiplogin and strLogin all give
                // "Login". An English string alone therefore does not identify the member that
                // produced it.
                case EMulLanguage.ExistSoft:
                    strTxt = (isChinese) ? "退出程序" : "Exit Program ";
                    break;
                case EMulLanguage.login:
                    strTxt = (isChinese) ? "登录" : "Login";
                    break;
                case EMulLanguage.loginEx:
                    strTxt = (isChinese) ? "登录，登录后将自动备份数据>" : "Login";
                    break;
                case EMulLanguage.loginExit:
                    strTxt = (isChinese) ? "退出登录" : "SignOut";
                    break;
                case EMulLanguage.Exit:
                    strTxt = (isChinese) ? "退出" : "SignOut";
                    break;
                case EMulLanguage.autoRun:
                    strTxt = (isChinese) ? "开机启动小黄条" : "Startup Auto Run";
                    break;
                case EMulLanguage.autoRunMission:
                    strTxt = (isChinese) ? "开机启动" : "Startup Auto Run";
                    break;
                case EMulLanguage.autoRunMissionCancel:
                    strTxt = (isChinese) ? "取消开机启动" : "Cancel Auto Run";
                    break;
                case EMulLanguage.Font:
                    strTxt = (isChinese) ? "文字字体" : "Font";
                    break;
                case EMulLanguage.FontSize:
                    strTxt = (isChinese) ? "文字大小" : "FontSize";
                    break;
                case EMulLanguage.FontMargin:
                    strTxt = (isChinese) ? "文字间距" : "Margin";
                    break;
                case EMulLanguage.FontColor:
                    strTxt = (isChinese) ? "文字颜色" : "Color";
                    break;
                case EMulLanguage.hotKeyErr:
                    strTxt = (isChinese) ? "热键注册失败" : "Hotkey registration failed";
                    break;
                case EMulLanguage.hotKey:
                    strTxt = (isChinese) ? "显示/隐藏所有看板" : "Show/hide all Board";
                    break;

                case EMulLanguage.tipRefresh:
                    strTxt = (isChinese) ? "同步数据" : "Synchro data";
                    break;
                case EMulLanguage.tipClose:
                    strTxt = (isChinese) ? "关闭" : "Close";
                    break;
                case EMulLanguage.tiplogin:
                    strTxt = (isChinese) ? "登录" : "Login";
                    break;
                case EMulLanguage.tipSetting:
                    strTxt = (isChinese) ? "设置" : "Setting";
                    break;
                case EMulLanguage.tipExport:
                    strTxt = (isChinese) ? "导出" : "Export";
                    break;
                case EMulLanguage.tipUrl:
                    strTxt = (isChinese) ? "官方网站" : "Official website";
                    break;
                case EMulLanguage.ExistAndClearData:
                    strTxt = (isChinese) ? "是否清除本地数据 ?" : "Exit and Clear Data?";
                    break;
                case EMulLanguage.tip:
                    strTxt = (isChinese) ? "提示" : "Tip";
                    break;
                case EMulLanguage.noLoginTip:
                    strTxt = (isChinese) ? "未登录" : "No Login";
                    break;
                case EMulLanguage.noLoginTipExpire:
                    strTxt = (isChinese) ? "已过期" : "No Login";
                    break;

                case EMulLanguage.tipSorption:
                    strTxt = (isChinese) ? "贴近屏幕边缘自动隐藏界面" : "Hidden UI in edge";
                    break;
                case EMulLanguage.tipLengthMaxErr:
                    strTxt = (isChinese) ? "密码过长，不要超过16位" : "the password is too long";
                    break;
                case EMulLanguage.tipCopyUrl:
                    strTxt = (isChinese) ? "复制下载链接" : "Copy Download Link";
                    break;
                case EMulLanguage.tipComment:
                    strTxt = (isChinese) ? "吐槽" : "Make complaints/ Suggest";
                    break;
                case EMulLanguage.tipHelp:
                    strTxt = (isChinese) ? "使用说明" : "Instructions for use";
                    break;
                case EMulLanguage.tipOfficial:
                    strTxt = (isChinese) ? "官网" : "Official website";
                    break;
                case EMulLanguage.tipLock:
                    strTxt = (isChinese) ? "锁定看板位置及任务编辑" : "Lock";
                    break;
                case EMulLanguage.tipUnLock:
                    strTxt = (isChinese) ? "解锁" : "UnLock";
                    break;
                case EMulLanguage.tipLoginFailed:
                    strTxt = (isChinese) ? "登录失败" : "Login Failed";
                    break;
                case EMulLanguage.tipProxy:
                    strTxt = (isChinese) ? "设置IE代理" : "Set IE Proxy";
                    break;
                case EMulLanguage.tipProxyCancel:
                    strTxt = (isChinese) ? "取消IE代理" : "Cancel IE Proxy";
                    break;
                case EMulLanguage.tipResetLocation:
                    strTxt = (isChinese) ? "重置看板到屏幕左上角" : "Reset board to top left";
                    break;
                case EMulLanguage.tipExitUserTitle:
                    strTxt = (isChinese) ? "退出登录" : "Logout";
                    break;
                case EMulLanguage.tipExitUserContent:
                    strTxt = (isChinese) ? "退出登录后将无法看到当前账号的数据，登录后即可恢复。" : "After logging out, you will not be able to see the data of the current account, and you can restore it after logging in.";
                    break;
                case EMulLanguage.tipRecharge:
                    strTxt = (isChinese) ? "充值" : "Recharge";
                    break;
                case EMulLanguage.tipRenewal:
                    strTxt = (isChinese) ? "续费" : "Renewal";
                    break;
                case EMulLanguage.tipExpired:
                    strTxt = (isChinese) ? "到期" : "Expired";
                    break;
                case EMulLanguage.tipBuySync:
                    strTxt = (isChinese) ? "请购买跨平台数据同步服务" : "Please buy sync service";
                    break;

                case EMulLanguage.tipActivityTitle:
                    // The embedded \r\n splits this text into two lines, and frmActivity puts it
                    // straight into its title block.
                    strTxt = (isChinese) ? "12元购买365天多端同步服务\r\n扫码后，将页面分享给好友，6个好友在微信或者QQ点开链接即可获取优惠，被邀请人无需下载App"
                    : "12 yuan to purchase 365 days of multi-terminal synchronization service\r\nAfter scanning the code, share the page with friends, 6 friends can click on the link on WeChat or QQ to get the discount, the invitee does not need to download the App";
                    break;
                case EMulLanguage.tipActivityDes:
                    strTxt = (isChinese) ? "请使用登录小黄条的微信\\QQ扫码参加活动" : "Please use WeChat\\QQ to scan the QR code to participate in the activity";
                    break;
                case EMulLanguage.tipUsingWeixin:
                    strTxt = (isChinese) ? "请使用微信扫码支付" : "Please use WeChat scan";
                    break;

                case EMulLanguage.tipPay:
                    strTxt = (isChinese) ? "支付" : "";
                    break;

                case EMulLanguage.tipRefreshVipDays:
                    strTxt = (isChinese) ? "刷新VIP日期" : "Refresh VIP date";
                    break;

                // The enum members strPos and strPos1 to strPos3 are separate from the fields
                // strPos to strPos2 above. These return fixed text, while the fields name INI
                // keys, and the numbering starts at 1 here but at 0 there. The same holds for the
                // strSkin cases below.
                case EMulLanguage.strPos:
                    strTxt = (isChinese) ? "图层位置" : "Position";
                    break;
                case EMulLanguage.strPos1:
                    strTxt = (isChinese) ? "嵌入桌面" : "On Desktop";
                    break;
                case EMulLanguage.strPos2:
                    strTxt = (isChinese) ? "普通" : "Normal";
                    break;
                case EMulLanguage.strPos3:
                    strTxt = (isChinese) ? "置于顶层" : "On Top";
                    break;



                case EMulLanguage.strSkin:
                    strTxt = (isChinese) ? "界面风格" : "Skins";
                    break;
                case EMulLanguage.strSkin1:
                    strTxt = (isChinese) ? "极简" : "Minimalist";
                    break;
                case EMulLanguage.strSkin2:
                    strTxt = (isChinese) ? "透明" : "Transparent";
                    break;
                case EMulLanguage.strSkin3:
                    strTxt = (isChinese) ? "便签" : "Normal";
                    break;
                // These members share names with several INI-key fields above, such as strSignUp
                // and strErrEmail. They are still answered only by the literals here, never
                // through GetTxt.
                case EMulLanguage.txtLoginSignUp:
                    strTxt = (isChinese) ? "登录/注册" : "Login/Sign Up";
                    break;
                case EMulLanguage.strSignUp:
                    strTxt = (isChinese) ? "注册" : "Sign Up";
                    break; ;
                case EMulLanguage.strLogin:
                    strTxt = (isChinese) ? "登录" : "Login";
                    break;
                case EMulLanguage.strErrEmail:
                    strTxt = (isChinese) ? "请输入正确的Email地址" : "Please check your email";
                    break;
                case EMulLanguage.strErrPwdShort:
                    strTxt = (isChinese) ? "密码过短" : "Password is too short";
                    break;
                case EMulLanguage.strEnterNick:
                    strTxt = (isChinese) ? "请输入你的昵称" : "Please enter your nick";
                    break;
                case EMulLanguage.strEnterEmail:
                    strTxt = (isChinese) ? "请输入你的邮箱" : "Please enter your email";
                    break;
                case EMulLanguage.strEnterPassword:
                    strTxt = (isChinese) ? "请输入你的密码" : "Please enter your password";
                    break;
                case EMulLanguage.strEmailTip:
                    strTxt = (isChinese) ? "请务必使用本人私人邮箱注册，非本人邮箱注册可能导致您泄漏隐私" : "Please be sure to use my own private mailbox registration,non-my e-mail registration mya lead you to leak privacy";
                    break;
                case EMulLanguage.strMore:
                    strTxt = (isChinese) ? "更多" : "More";
                    break;
                case EMulLanguage.strEmailSignUp:
                    strTxt = (isChinese) ? "Email注册" : "Email Sign Up";
                    break;
                case EMulLanguage.strEmailLogin:
                    strTxt = (isChinese) ? "Email登录" : "Email Login";
                    break;
                case EMulLanguage.strLoginExpired:
                    strTxt = (isChinese) ? "登录已失效，请重新登录" : "Login has expired, please log in again";
                    break;
                case EMulLanguage.strLoginWeixin:
                    strTxt = (isChinese) ? "微信登录" : "Sign Up with Wechat";
                    break;
                case EMulLanguage.strLoginQQ:
                    strTxt = (isChinese) ? "QQ登录" : "Sign Up with QQ";
                    break;
                case EMulLanguage.strLoginGoogle:
                    strTxt = (isChinese) ? "谷歌登录" : "Sign Up with Google";
                    break;
                case EMulLanguage.strLoginFacebook:
                    strTxt = (isChinese) ? "脸书登录" : "Sign Up with Facebook";
                    break;
                case EMulLanguage.strLoginApple:
                    strTxt = (isChinese) ? "苹果登录" : "Sign Up with Apple";
                    break;
                case EMulLanguage.tipExportDesk:
                    strTxt = (isChinese) ? "导出所有任务记录到桌面" : "Export all task records to desktop";
                    break;
                case EMulLanguage.tipBoard:
                    strTxt = (isChinese) ? "设置看板过滤规则、图层、字体、字号、背景颜色" : "Set Board filtering rules, layer, font, font size and background color";
                    break;
                case EMulLanguage.tipHotKey:
                    strTxt = (isChinese) ? "设置步骤：\r\n1、点击右侧输入框\r2、按下组合快捷键，例如Crtl + 1\r3、点击输入框，退格键可删除快捷键" : "Setting steps:\n1.Click the input box on the right\n2.Press the combination shortcut key, such as crtl + 1\n3.Click the input box and backspace to delete the shortcut key";
                    break;
                case EMulLanguage.tipAutoRun:
                    strTxt = (isChinese) ? "设置步骤：\r1、在小黄条程序图标上弹出右键菜单\r2、选择“以管理员身份运行”\r3、在小黄条设置页面勾选“开机启动小黄条”" : "Setting steps:\n1. Pop up the right-click menu on the small yellow bar program icon\n2. Select run as Administrator\n3. Check 'Startup Auto Run' on the setting page";
                    break;
                case EMulLanguage.tipChangeImg:
                    strTxt = (isChinese) ? "壁纸来源：微软Bing中国" : "Wallpaper source: Microsoft Bing";
                    break;
                case EMulLanguage.strNoneProductList:
                    strTxt = (isChinese) ? "未查询到产品列表，请稍后再试！" : "No product list found, please try again later!";
                    break;

                case EMulLanguage.strCash:
                    strTxt = (isChinese) ? "赚现金红包" : "Earn cash red envelopes";
                    break;
                case EMulLanguage.strTag:
                    strTxt = (isChinese) ? "标签" : "Tag";
                    break;
                case EMulLanguage.strBoard:
                    strTxt = (isChinese) ? "看板" : "Board";
                    break;
                case EMulLanguage.strPlan:
                    strTxt = (isChinese) ? "计划" : "Plan";
                    break;
                case EMulLanguage.strBoardSet:
                    strTxt = (isChinese) ? "看板" : "Board";
                    break;
                case EMulLanguage.strPlanSet:
                    strTxt = (isChinese) ? "计划" : "Plan";
                    break;
                case EMulLanguage.strCodeDownApp:
                    strTxt = (isChinese) ? "扫码下载App" : "Scan code to download app";
                    break;
                case EMulLanguage.strChangeImg:
                    strTxt = (isChinese) ? "每天自动更新壁纸" : "Auto update wallpaper every day";
                    break;
                case EMulLanguage.strSubscribe:
                    strTxt = (isChinese) ? "订阅" : "Subscribe";
                    break;
                case EMulLanguage.strViewAllTodo:
                    strTxt = (isChinese) ? "显示所有未完成的任务" : "Show all Todo tasks";
                    break;
                case EMulLanguage.strTagDes:
                    strTxt = (isChinese) ? "在看板上显示如下的标签内容：" : "Display the following tag on the board:";
                    break;
                case EMulLanguage.strBkgOpacityTitle:
                    strTxt = (isChinese) ? "背景透明度" : "Bkg transparency";
                    break;
                case EMulLanguage.strBkgColor:
                    strTxt = (isChinese) ? "背景颜色" : "Bkg color";
                    break;
                case EMulLanguage.strBoardHide:
                    strTxt = (isChinese) ? "看板不显示在桌面上" : "Board is not displayed on the desktop";
                    break;
                // Periods come in three families in this switch: full names here, one-letter Short
                // forms next, then the From forms naming the day, week, month or year plan.
                case EMulLanguage.strDay:
                    strTxt = (isChinese) ? "每天" : "Day";
                    break;
                case EMulLanguage.strWeek:
                    strTxt = (isChinese) ? "每周" : "Week";
                    break;
                case EMulLanguage.strMonth:
                    strTxt = (isChinese) ? "每月" : "Month";
                    break;
                case EMulLanguage.strYear:
                    strTxt = (isChinese) ? "每年" : "Year";
                    break;

                case EMulLanguage.strDayShort:
                    strTxt = (isChinese) ? "天" : "D";
                    break;
                case EMulLanguage.strWeekShort:
                    strTxt = (isChinese) ? "周" : "W";
                    break;
                case EMulLanguage.strMonthShort:
                    strTxt = (isChinese) ? "月" : "M";
                    break;
                case EMulLanguage.strYearShort:
                    strTxt = (isChinese) ? "年" : "Y";
                    break;

                case EMulLanguage.strFromDay:
                    strTxt = (isChinese) ? "由日计划" : "by the day plan";
                    break;
                case EMulLanguage.strFromWeek:
                    strTxt = (isChinese) ? "由周计划" : "by the week plan";
                    break;
                case EMulLanguage.strFromMonth:
                    strTxt = (isChinese) ? "由月计划" : "by the month plan";
                    break;
                case EMulLanguage.strFromYear:
                    strTxt = (isChinese) ? "由年计划" : "by the year plan";
                    break;
                case EMulLanguage.strWayDiscount:
                    strTxt = (isChinese) ? "请使用微信、QQ扫码获取优惠" : "Please use wechat and QQ to scan the code to get the discount";
                    break;
                case EMulLanguage.strAgreePrivacy:
                    strTxt = (isChinese) ? "注册/登录视为同意以下协议" : "Registration/login is deemed to agree to the following agreement";
                    break;
                case EMulLanguage.strPrivacy:
                    strTxt = (isChinese) ? "小黄条用户隐私协议" : "LorroRix User privacy agreement";
                    break;
                case EMulLanguage.strClause:
                    strTxt = (isChinese) ? "小黄条服务条款" : "LorroRix Terms of Service";
                    break;
                case EMulLanguage.strSynDes1:
                    strTxt = (isChinese) ? "登录后数据将保留在云端" : "Data will remain in the cloud after login";
                    break;
                case EMulLanguage.strSynDes2:
                    strTxt = (isChinese) ? "并支持手机、电脑双向同步" : "And support mobile phone and computer synchronization";
                    break;
                case EMulLanguage.strLimitedActivity:
                    strTxt = (isChinese) ? "限时活动" : "Limited time activities";
                    break;
                case EMulLanguage.tipDragSort:
                    strTxt = (isChinese) ? "拖动排序" : "Drag sort";
                    break;
                case EMulLanguage.txtAccountMang:
                    strTxt = (isChinese) ? "账号管理" : "AccountManagment";
                    break;
                case EMulLanguage.txtBindingNone:
                    strTxt = (isChinese) ? "未绑定" : "Unbound";
                    break;
                case EMulLanguage.txtBindingDone:
                    strTxt = (isChinese) ? "已绑定" : "Bound";
                    break;
                case EMulLanguage.strQRForCash:
                    strTxt = (isChinese) ? "用微信扫码赚现金红包" : "Use WeChat to scan the QR code to earn cash Lucky Money";
                    break;
                case EMulLanguage.strMoreClientDes:
                    strTxt = (isChinese) ? "支持多种登录方式，登录到同一个账号， 方便多端同步" : "Support multiple login methods, log in to the same account, convenient for multi-terminal synchronization";
                    break;
           }

            // Returned as is; there is no fallback to GetTxt when no case matched.
            return strTxt;
        }
    }



}
