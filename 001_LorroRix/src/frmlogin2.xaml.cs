/*
 * Runs a third-party sign-in (qq, weixin, facebook or google) in an embedded browser and copies
 * the resulting identity into a shared user record. The constructor sends the browser to the
 * provider's start URL. After that, the Navigating handler stamps the login type on the record and
 * passes each target URL to JudgeLoginType. JudgeLoginType asks the provider helper to pull a code
 * or token out of that URL. When it finds one and the follow-up lookups succeed, it fills the
 * record, sets DialogResult to true and closes, so the caller learns of success from ShowDialog
 * returning true. When the browser loads, a COM-visible ScriptHelper is exposed to page script and
 * the underlying ActiveX control's Silent flag is set.
 */
using System.Windows;
using System;
using System.Collections;
using System.Windows.Controls;
using Newtonsoft.Json;
using LorroRix.Model;

namespace LorroRix
{
    /// <summary>
    /// frmLogin2.xaml 的交互逻辑
    /// </summary>
    public partial class frmLogin2 : Window
    {
        ArrayList addressList2 = new ArrayList();
        /// <summary>
        /// Set once in the constructor. It picks both the start URL and the branch of
        /// JudgeLoginType that reads each later URL. A value outside the four handled cases
        /// navigates nowhere and makes JudgeLoginType do nothing.
        /// </summary>
        private ETypeLoginNew loginType = ETypeLoginNew.none;
        /// <summary>
        /// Read on every navigation rather than captured once, so changing it while the window is
        /// open redirects later writes to the other shared record.
        /// </summary>
        public  bool IsBinding = false;
        /// <summary>
        /// The single object page script sees as ObjectForScripting. Its ProcMessage callback is
        /// attached in LoadCompleted, so a SendMessage call made before then hits the null check
        /// and is dropped.
        /// </summary>
        private ScriptHelper sh = new ScriptHelper();

        /// <summary>
        /// Opens the sign-in page of the chosen provider. isBinding decides which shared record
        /// JudgeLoginType fills: userShareForBinding when true, userShare otherwise.
        /// </summary>
        public frmLogin2( ETypeLoginNew eTypeLogin,bool isBinding=false)
        {
            InitializeComponent();
            IsBinding = isBinding;

            this.Width = 600;
            this.Height = 600;
            // The later assignment from the language table replaces this title, and that later
            // value is the one the window keeps.
            this.Title = CState.cTipTxt.loginTitle;
            loginType = eTypeLogin;
            // Each provider helper supplies its own start URL. Any other login type leaves the
            // browser without a page.
            switch (loginType)
            {
                case ETypeLoginNew.qq:
                    this.webBrowser1.Navigate(CLoginQQ.GetUrl());
                    break;
                case ETypeLoginNew.weixin:
                    this.webBrowser1.Navigate(CLoginWX.GetUrl());
                    break;
                case ETypeLoginNew.facebook:
                    webBrowser1.Navigate(CLoginFaceBook.GetUrl());
                    break;
                case ETypeLoginNew.google:
                    webBrowser1.Navigate(CLoginGoogle.GetUrl());
                    break;
            }

            Title = CState.clan.GetLanFromEnum(EMulLanguage.login);
            // Kept above other windows, including the calling frmLoginNew2, which also sets
            // Topmost.
            Topmost = true;
        }


        /// <summary>
        /// Handles navigation before each page loads, so the redirect URL carrying the provider's
        /// code or token is inspected here. The login type is written to the chosen record on every
        /// navigation, even ones that carry no code.
        /// </summary>
        private void webBrowser1_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {

            if (IsBinding)
            {
                CState.userShareForBinding.eTypeLogin = loginType;
            }
            else
            {
                CState.userShare.eTypeLogin = loginType;
            }
            // The full target URL is passed on unchanged; the provider helpers decide what in it
            // counts as a code or token.
            string Url = e.Uri.ToString();
            // URLs are written to the log only in test mode, since they can carry the codes
            // JudgeLoginType extracts.
            if (CState.isTest)
            {
                WriteLog.Write("NavigatedUrl", Url);
            }

            JudgeLoginType(Url);

        }

        private void webBrowser1_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {


        }

        /// <summary>
        /// Reads the sign-in result out of one navigation URL. Whenever a helper finds no code or
        /// token, or a follow-up lookup returns nothing, the branch ends quietly and the window
        /// stays open, so the browser can go on to the next page. Only a complete result sets
        /// DialogResult and closes. The qq branch chains four calls in order, because each needs
        /// the previous result: URL to code, code to access token, token to union and open ids,
        /// then token plus openid to profile.
        /// </summary>
        private void JudgeLoginType(string url)
        {
            UserOpenShare uos = CState.userShare;
            if (IsBinding)
            {
                uos = CState.userShareForBinding;
            }

            switch (loginType)
                        {
                            case ETypeLoginNew.qq:

                                CLoginQQ cQQ = new CLoginQQ();
                                string qqCode = cQQ.Get_Code(url);
                                if (!string.IsNullOrEmpty(qqCode))
                                {
                                    if (CState.isTest)
                                    {
                                        WriteLog.Write("code:", qqCode);
                                    }

                                    // The token itself is never logged. Test mode records only
                                    // "***" or an empty string, to show whether one came back.
                                    string access_token = cQQ.Get_AccessToken(qqCode);
                                    if (CState.isTest)
                                    {
                                        WriteLog.Write("access_token:", string.IsNullOrEmpty(access_token) ? "" : "***");
                                    }

                                    QQCallBackUnion qqUnion = cQQ.Get_UnionID(access_token);
                                    if (CState.isTest)
                                    {
                                        WriteLog.Write("Get_UnionID:", qqUnion != null ? JsonConvert.SerializeObject(qqUnion) : "");
                                    }
                                    // A failed exchange leaves the window open, as the Facebook
                                    // branch does.
                                    if (qqUnion == null)
                                        break;
                                    UserOpenQQ userInfo = cQQ.Get_userInfo(access_token, qqUnion.openid);
                                    if (CState.isTest)
                                    {
                                        WriteLog.Write("info:", userInfo != null ? "info" : "");
                                    }
                                    if (userInfo == null)
                                        break;
                                    // The ids are set before GetFromQQ and the named fields after
                                    // it. The later assignments therefore win over anything
                                    // GetFromQQ sets for the same fields.
                                    uos.unionid = qqUnion.unionid;
                                    uos.openid = qqUnion.openid;
                                    uos.GetFromQQ(userInfo);
                                    uos.enabled = true;
                                    uos.nickname = userInfo.nickname;
                                    uos.city = userInfo.city;
                                    uos.province = userInfo.province;
                                    uos.url = userInfo.figureurl_qq_2;
                                    // Gender is stored as text: "1" when the profile reports 男,
                                    // otherwise "2", which includes an empty or unknown value.
                                    uos.gender = userInfo.gender == "男" ? "1" : "2";
                                    uos.open_type = "qq";
                                    // mlogin is replaced rather than merged, so any earlier login
                                    // data on the record is dropped.
                                    uos.mlogin = new DataLogin()
                                    {
                                        open_id = qqUnion.openid,
                                        open_nick = userInfo.nickname,
                                        union_id = qqUnion.unionid,
                                    };
                                    // This true value is what the caller's ShowDialog returns, and
                                    // it is the caller's only signal that the record is ready.
                                    this.DialogResult = true;
                                    Close();
                                }
                                break;
                            // Only the code is stored here. No token or profile lookup happens in
                            // this branch, so the record gets no open id or nickname from it.
                            case ETypeLoginNew.weixin:
                                CLoginWX cWX = new CLoginWX();
                                string wxCode = cWX.Get_Code(url);
                                if (!string.IsNullOrEmpty(wxCode))
                                {

                                    uos.mlogin = new DataLogin()
                                    {
                                        code = wxCode,
                                    };
                                    this.DialogResult = true;
                                    Close();

                                }
                                break;
                            // Get_TokenNew reads a token from the URL, and
                            // Get_AccessTokenAndOpenId turns that token into a profile of the
                            // UserOpenWX shape also used by the google branch.
                            case ETypeLoginNew.facebook:
                                CLoginFaceBook cfb = new CLoginFaceBook();
                                string fbToken = cfb.Get_TokenNew(url);

                                if (!string.IsNullOrEmpty(fbToken))
                                {

                                    UserOpenWX fbUser = cfb.Get_AccessTokenAndOpenId(fbToken);
                                    if (fbUser != null)
                                    {
                                        uos.enabled = true;///此时已可以使用账户
                                        uos.GetFromWeiXin(fbUser);
                                        uos.openid = fbUser.openid;
                                        uos.unionid = fbUser.unionid;
                                        uos.nickname = fbUser.nickname;
                                        // Null location and privilege values become empty strings
                                        // here; the google branch copies the same fields as they
                                        // come.
                                        uos.city = fbUser.city == null ? "" : fbUser.city;
                                        uos.province = fbUser.province == null ? "" : fbUser.province;
                                        uos.country = fbUser.country == null ? "" : fbUser.country;
                                        uos.privilege = fbUser.privileges == null ? "" : fbUser.privileges;
                                        // sex is copied as the provider gives it, unlike the qq
                                        // branch's mapping to "1" or "2".
                                        uos.gender = fbUser.sex;
                                        uos.open_type = "facebook";
                                        uos.mlogin = new DataLogin()
                                        {
                                            open_id = fbUser.openid,
                                            open_nick = fbUser.nickname,
                                            union_id = fbUser.unionid,
                                        };

                                        this.DialogResult = true;
                                        Close();

                                    }
                                }
                                break;

                            case ETypeLoginNew.google:

                                CLoginGoogle cLoginGoogle = new CLoginGoogle();
                                string googleToken = cLoginGoogle.Get_Code(url);

                                if (!string.IsNullOrEmpty(googleToken))
                                {

                                    UserOpenWX googleUser = cLoginGoogle.Get_AccessTokenAndOpenId(googleToken);

                                    // Success here is judged by a non-empty openid, not by whether
                                    // the profile object exists.
                                    if (!string.IsNullOrEmpty(googleUser.openid))
                                    {
                                        uos.enabled = true;///此时已可以使用账户
                                        uos.GetFromWeiXin(googleUser);

                                        uos.openid = googleUser.openid;
                                        uos.unionid = googleUser.unionid;
                                        uos.nickname = googleUser.nickname;
                                        uos.city = googleUser.city;
                                        uos.province = googleUser.province;
                                        uos.country = googleUser.country;
                                        uos.privilege = googleUser.privileges;
                                        uos.gender = googleUser.sex;
                                        uos.open_type = "google";

                                        uos.mlogin = new DataLogin()
                                        {
                                            open_id = googleUser.openid,
                                            open_nick = googleUser.nickname,
                                            union_id = googleUser.unionid,
                                        };

                                        this.DialogResult = true;
                                        Close();

                                    }

                                }
                                break;
                        }
        }


        private void webBrowser1_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Assigned rather than added, so repeated page loads leave a single handler and each
            // script message shows one box.
            sh.ProcMessage = (s) =>
            {
                MessageBox.Show(s);

            };
        }

        /// <summary>
        /// Exposes sh to page script through window.external. It then uses reflection to read the
        /// WPF WebBrowser's non-public ActiveXInstance property and sets Silent on that COM object
        /// through dynamic dispatch, since WPF does not surface the flag. Any exception from these
        /// steps is caught and discarded.
        /// </summary>
        private void webBrowser1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.webBrowser1.ObjectForScripting = this.sh;
                System.Windows.Controls.WebBrowser wb = sender as System.Windows.Controls.WebBrowser;

                object cpg = webBrowser1.GetType().InvokeMember("ActiveXInstance",
                   System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty,
                   null, wb, new object[] { });


                ((dynamic)cpg).Silent = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Hands the window to User32Helper.RemoveIcon once its native source is initialized.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            LorroRix.Helper.User32Helper.RemoveIcon(this);
        }


        /// <summary>
        /// ComVisible so the browser's script engine can call its public members. Page script calls
        /// SendMessage(msg), which forwards the text to ProcMessage when one is set and otherwise
        /// drops it.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class ScriptHelper
        {
            public Action<string> ProcMessage = null;

            public void SendMessage(string msg)
            {
                if (ProcMessage != null)
                    ProcMessage(msg);
            }
        }
    }
}
