/*
 * Drives the sign-in window. It localizes the labels, shows one clickable tile per third-party
 * provider, and turns a finished provider sign-in into a server login. The WeChat, QQ and Facebook
 * tiles open a modal frmLogin2 dialog and call LoginEnd when it returns true. The Google tile
 * instead starts a background thread on cLoginGoogle.GetInfo and a one-second DispatcherTimer. The
 * timer polls cLoginGoogle.user on the UI thread, copies the result into the shared
 * CState.userShare and then calls LoginEnd. LoginEnd sends CState.userShare to the server and, on
 * success, stores the user and closes with DialogResult true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Ink;
using Newtonsoft.Json;
using System.Threading;
using LorroRix.Model;
using NPOI.HPSF;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Microsoft.Win32;
using LorroRix.ViewCtrl;

namespace LorroRix.View {
    /// <summary>
    /// WinLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WinLogin : Window{

        /// <summary>
        /// Server client, used only by LoginEnd to submit the collected user.
        /// </summary>
        CDBNetV2 net = new CDBNetV2();
        /// <summary>
        /// Google sign-in state is shared through this object: the worker thread writes
        /// cLoginGoogle.user and the timer reads it.
        /// </summary>
        CLoginGoogle cLoginGoogle = new CLoginGoogle();
        /// <summary>
        /// Holds the last Google worker thread, so a later Google click can stop it before starting
        /// another.
        /// </summary>
        Thread oThread=null;
        DispatcherTimer timerOther = new DispatcherTimer();
        public WinLogin() {
            InitializeComponent();
            tbAgreePrivacy.Text = CState.clan.GetLanFromEnum(EMulLanguage.strAgreePrivacy);
            tbPrivacy.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPrivacy);
            tbClause.Text = CState.clan.GetLanFromEnum(EMulLanguage.strClause);
            tbSynDes1.Text = CState.clan.GetLanFromEnum(EMulLanguage.strSynDes1);
            tbSynDes2.Text = CState.clan.GetLanFromEnum(EMulLanguage.strSynDes2);
            this.DataContext = CState.frmViewModelEntity;
            IniUI();
            // Keeps the window above others only while it has focus, so it is not pinned over
            // other windows after the user switches away.
            this.Activated += (o, e1) => {
                this.Topmost = true;
            };
            this.Deactivated += (o, e1) => {
                this.Topmost = false;
            };

            //用于第三方登录（google）
            timerOther.Interval = new TimeSpan(0, 0, 1);
            // Ticks once a second, but the timer is only started by the Google tile, not here.
            timerOther.Tick += TimerOther_Tick;
        }

        private void uHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try{
                // DragMove throws if the left button is no longer pressed when it runs, so the
                // exception is ignored and a quick click on the header does nothing.
                this.DragMove();
            }catch(Exception){}
        }

        private void uHeader_CloseEx(object sender, RoutedEventArgs e) {
            this.Close();
        }
        /// <summary>
        /// Runs once from the constructor. It sets the title, the logo and each provider tile's
        /// icon and localized caption from CState.
        /// </summary>
        private void IniUI() {
            this.Title = CState.cTipTxt.loginTitle;
            this.gridLogo.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nlogo);
            this.gridWX.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nweixin), CState.clan.GetLanFromEnum(EMulLanguage.strLoginWeixin));
            this.gridQQ.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.qq), CState.clan.GetLanFromEnum(EMulLanguage.strLoginQQ));
            this.gridFacebook.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nfacebook), CState.clan.GetLanFromEnum(EMulLanguage.strLoginFacebook));
            this.gridGoogle.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.Ngoogle), CState.clan.GetLanFromEnum(EMulLanguage.strLoginGoogle));
            this.gridApple.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.Ngoogle), CState.clan.GetLanFromEnum(EMulLanguage.strLoginApple));

        }
        /// <summary>
        /// Acts according to which tile raised the event. The dialog-based providers stop the
        /// Google timer first, so a pending Google result cannot start a second LoginEnd while the
        /// dialog is open.
        /// </summary>
        private void gridsClick(object sender, MouseButtonEventArgs e) { 
            if (sender == gridWX) {
                timerOther.Stop();
                IniNavigate(ETypeLoginNew.weixin);
                CMethod.GetReportInfo("登录页面", "微信登陆", "");
            }else if (sender == gridQQ) {
                timerOther.Stop();
                IniNavigate(ETypeLoginNew.qq);
                CMethod.GetReportInfo("登录页面", "QQ登陆", "");
            }
            else if (sender == gridFacebook) {
                timerOther.Stop();
                IniNavigate(ETypeLoginNew.facebook);
            }else if (sender == gridGoogle) {
                // A repeated Google click aborts the previous worker and waits for it before
                // starting a new one. Failures while stopping it are ignored.
                if (oThread != null) {
                    try {
                        oThread.Abort();
                        oThread.Join();
                    }
                    catch (Exception) { }
                }
                // Clearing user before the new worker starts means the timer fires only for a
                // result from this attempt, not a stale one.
                cLoginGoogle.user = null;
                oThread = new Thread(cLoginGoogle.GetInfo);
                oThread.IsBackground = true;
                oThread.Start();
                timerOther.Start();
                CMethod.GetReportInfo("登录页面", "Google登陆", "");
            }
        }
        /// <summary>
        /// 进入登录窗口，避免跟后面的页面相互影响
        /// </summary>
        private void IniNavigate(ETypeLoginNew loginType) {
            // ShowDialog blocks this handler until the dialog closes, and only a true result goes
            // on to LoginEnd.
            frmLogin2 f = new frmLogin2(loginType, false);
            f.Topmost = true;

            if (f.ShowDialog() == true) {
                LoginEnd();
            }
            // Reset after the dialog closes, with a fixed title rather than the localized one set
            // in IniUI.
            this.Title = "登录";
            this.Topmost = true;
        }
        /// <summary>
        /// 已获得信息登录
        /// </summary>
        private void LoginEnd() {
            string retErr;

            // On failure, retErr holds the message that is shown to the user.
            bool isSuccess = net.Login_V2(CState.userShare, out retErr);
            if (isSuccess) {
                if (CState.userShare.open_type == "mail") {
                    int indexOfAt = CState.userShare.mail.IndexOf("@");
                    CState.userShare.nickname = CState.userShare.mail.Substring(0, indexOfAt);
                    CState.userShare.unionid = CState.userShare.mail;
                }
                // Saves the user and calls ChangeUid only after a successful login. Setting
                // DialogResult requires that this window was opened with ShowDialog, and the
                // caller receives true.
                CDB.SetUserInfo(CState.userShare);
                new CDBV3().ChangeUid();
                DialogResult = true;
                this.Close();
                CState.userShare.enabled = true;

            }
            else {
                // On failure the window stays open, so the user can try again or pick another
                // provider.
                new WinMessage(retErr).ShowDialog();
            }
        }
        /// <summary>
        /// 服务协议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void borderClick(object sender, MouseButtonEventArgs e) {
            // b1 and b2 open fixed links in the default browser, and any failure to launch is
            // ignored.
            try{
                if (sender == b1){
                    System.Diagnostics.Process.Start("https://www.notesapp.example/%e9%9a%90%e7%a7%81%e6%9d%a1%e6%ac%be/");
                }else if (sender == b2) {
                    System.Diagnostics.Process.Start("https://www.notesapp.example/%e6%9c%8d%e5%8a%a1%e5%8d%8f%e8%ae%ae/");
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Google登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerOther_Tick(object sender, EventArgs e) {
            // Runs on the UI thread every second while the timer is started, and does nothing
            // until the worker thread sets user.
            if (cLoginGoogle.user != null) {
                UserOpenWX googleUser = cLoginGoogle.user;
                CState.userShare.enabled = true;
                // GetFromWeiXin runs first. The assignments after it then set each listed field
                // from the Google result.
                CState.userShare.GetFromWeiXin(googleUser);
                CState.userShare.openid = googleUser.openid;
                CState.userShare.unionid = googleUser.unionid;
                CState.userShare.nickname = googleUser.nickname;
                CState.userShare.city = googleUser.city;
                CState.userShare.province = googleUser.province;
                CState.userShare.country = googleUser.country;
                CState.userShare.privilege = googleUser.privileges;
                CState.userShare.gender = googleUser.sex;
                // Setting open_type to "google" keeps LoginEnd out of its mail branch.
                CState.userShare.open_type = "google";
                CState.userShare.mlogin = new DataLogin() { open_id = googleUser.openid, open_nick = googleUser.nickname, union_id = googleUser.unionid };//赋值旗舰版使用
                CState.userShare.eTypeLogin = ETypeLoginNew.google;//赋值绑定页面使用
                LoginEnd();
                // Stopped after LoginEnd whether or not it succeeded, so one Google result
                // produces exactly one login attempt. Another attempt needs a new click.
                timerOther.Stop();
            }
        }
    }
}
