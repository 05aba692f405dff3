/*
 * Lets a signed-in user link more third-party providers to the current account, or sign out. IniUI
 * takes a bit mask of providers and passes each provider's flag to its tile. Clicking a tile whose
 * IsBinding is false starts the same provider flows as the sign-in window, but the provider
 * identity is written into CState.userShareForBinding instead of CState.userShare. LoginEnd builds
 * a login payload from that identity, sends it to CDBNetV3.LoginAuthBind and closes the window
 * when the server returns code 0. The constructor does not call IniUI, so the tiles are filled
 * only when the owner calls it after creating the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Ink;
using Newtonsoft.Json;
using System.Threading;
using LorroRix.Model;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Microsoft.Win32;
using LorroRix.ViewCtrl;

namespace LorroRix.View {
    /// <summary>
    /// WinLoginAccountManage.xaml 的交互逻辑
    /// </summary>
    public partial class WinLoginAccountManage : Window {
        /// <summary>
        /// Used only by LoginEnd, to turn the binding user into a RootLogin payload.
        /// </summary>
        CDBNetV2 net = new CDBNetV2();
        CLoginGoogle cLoginGoogle = new CLoginGoogle();
        /// <summary>
        /// Holds the last Google worker thread, so a new Google click can stop it before starting
        /// another.
        /// </summary>
        Thread oThread = null;
        /// <summary>
        /// Polls cLoginGoogle.user on the UI thread while a Google attempt is pending.
        /// </summary>
        DispatcherTimer timerOther = new DispatcherTimer();
        public WinLoginAccountManage() {
            InitializeComponent();
            // Shows the current account's uid, so the user can see which account the providers
            // will be bound to.
            tbUid.Text = string.Format("UID:{0}", CState.userShare.myUid);
            this.DataContext = CState.frmViewModelEntity;
            // Keeps the window on top only while it is active.
            this.Activated += (o, e1) => {
                this.Topmost = true;
            };
            this.Deactivated += (o, e1) => {
                this.Topmost = false;
            };

            //用于第三方登录（google）
            timerOther.Interval = new TimeSpan(0, 0, 1);
            // One-second poll interval. The timer is started only from the Google tile.
            timerOther.Tick += TimerOther_Tick;
        }

        private void uHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                // Ignores the exception DragMove throws when the button is already released.
                this.DragMove();
            }
            catch (Exception) { }
        }

        private void uHeader_CloseEx(object sender, RoutedEventArgs e) {
            this.Close();
        }
        public void IniUI(int loginType) {
            // Each flag is tested by masking: blGoogle is true only when every bit of the google
            // value is also set in loginType. So a mask combining google and qq marks those two
            // tiles and leaves the WeChat tile unmarked.
            bool blGoogle = (loginType & (int)ETypeLoginNew.google) == (int)ETypeLoginNew.google;
            bool blQQ = (loginType & (int)ETypeLoginNew.qq) == (int)ETypeLoginNew.qq;
            bool blWX = (loginType & (int)ETypeLoginNew.weixin) == (int)ETypeLoginNew.weixin;
            this.Title = CState.cTipTxt.loginTitle;
            this.gridLogo.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nlogo);
            this.gridWX.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nweixin), CState.clan.GetLanFromEnum(EMulLanguage.strLoginWeixin), blWX);
            this.gridQQ.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.qq), CState.clan.GetLanFromEnum(EMulLanguage.strLoginQQ), blQQ);
            this.gridGoogle.SetInfo(CState.CvtBmpToBsh(LorroRix.Properties.Resources.Ngoogle), CState.clan.GetLanFromEnum(EMulLanguage.strLoginGoogle), blGoogle);


            this.tbLoginOff.Text = CState.clan.GetLanFromEnum(EMulLanguage.loginExit);
            this.tbSynDes1.Text = CState.clan.GetLanFromEnum(EMulLanguage.strMoreClientDes);
        }
        private void gridsClick(object sender, MouseButtonEventArgs e) {
            // item is the clicked tile. Each branch acts only when that tile is not already bound,
            // so clicking a bound provider does nothing.
            uLoginItemBing item = sender as uLoginItemBing;
            if (sender == gridWX) {
                if (!item.IsBinding) {
                    // Stopping the timer keeps a pending Google result from starting a second bind
                    // while the dialog is open.
                    timerOther.Stop();
                    IniNavigate(ETypeLoginNew.weixin);
                    CMethod.GetReportInfo("登录页面", "微信登陆", "");
                }
            }
            else if (sender == gridQQ) {
                if (!item.IsBinding) {
                    timerOther.Stop();
                    IniNavigate(ETypeLoginNew.qq);
                    CMethod.GetReportInfo("登录页面", "QQ登陆", "");
                }
            }
            else if (sender == gridFacebook) {
                if (!item.IsBinding) {
                    timerOther.Stop();
                    IniNavigate(ETypeLoginNew.facebook);
                }
            }
            else if (sender == gridGoogle) {
                if (!item.IsBinding) {
                    // Aborts and joins any previous worker, so a new attempt replaces the old one.
                    // Errors while stopping it are ignored.
                    if (oThread != null) {
                        try {
                            oThread.Abort();
                            oThread.Join();
                        }
                        catch (Exception) {
                        }
                    }
                    // Cleared so the timer reacts only to the result of this attempt.
                    cLoginGoogle.user = null;
                    oThread = new Thread(cLoginGoogle.GetInfo);
                    oThread.IsBackground = true;
                    oThread.Start();
                    timerOther.Start();
                    CMethod.GetReportInfo("登录页面", "Google登陆", "");
                }
            }
        }
        private void IniNavigate(ETypeLoginNew loginType) {
            // ShowDialog blocks until the dialog closes. Only a true result goes on to LoginEnd,
            // which reads CState.userShareForBinding.
            frmLogin2 f = new frmLogin2(loginType, true);
            f.Topmost = true;

            if (f.ShowDialog() == true) {
                LoginEnd();
            }
            // The title is reset to a fixed string after the dialog closes.
            this.Title = "绑定";
            this.Topmost = true;
        }
        /// <summary>
        /// 已获得信息登录
        /// </summary>
        private void LoginEnd() {

            // Any exception from building the payload or from the bind request is shown as a
            // message and leaves the window open.
            try {
                RootLogin rootLogin = net.GetHandleLoginInfo(CState.userShareForBinding);

                // A null reply shows an empty-response message. Code 0 closes the window, and any
                // other code shows the server's msg after a failure prefix.
                CommRtnOther rtn = CDBNetV3.LoginAuthBind(rootLogin);
                if (rtn == null) {
                    new WinMessage("返回信息为空，请稍后再试").ShowDialog();
                }
                else {
                    // On success the window closes without setting DialogResult.
                    if (rtn.code == 0) {
                        this.Close();
                    }
                    else {
                        new WinMessage("绑定失败：" + rtn.msg).ShowDialog();
                    }
                }
            }
            catch (Exception e) {
                new WinMessage(e.Message).ShowDialog();
            }
        }
        private void gridLoginOffClick(object sender, MouseButtonEventArgs e) {
            // ExitUser decides whether sign-out happens. Only then is the settings window, if it
            // is open, told to disable login, and this window closed.
            if (CState.fStart.ExitUser()) {
                if (CState.fStart.wSetting != null)
                    CState.fStart.wSetting.EnableLogin(false);
                this.Close();
            }
        }
        /// <summary>
        /// Google登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerOther_Tick(object sender, EventArgs e) {
            // Runs every second on the UI thread while started, and nothing happens until the
            // worker thread stores a user.
            if (cLoginGoogle.user != null) {
                UserOpenWX googleUser = cLoginGoogle.user;
                // Writes to CState.userShareForBinding, the object LoginEnd reads in this window,
                // rather than CState.userShare.
                CState.userShareForBinding.enabled = true;
                CState.userShareForBinding.GetFromWeiXin(googleUser);
                CState.userShareForBinding.openid = googleUser.openid;
                CState.userShareForBinding.unionid = googleUser.unionid;
                CState.userShareForBinding.nickname = googleUser.nickname;
                CState.userShareForBinding.city = googleUser.city;
                CState.userShareForBinding.province = googleUser.province;
                CState.userShareForBinding.country = googleUser.country;
                CState.userShareForBinding.privilege = googleUser.privileges;
                CState.userShareForBinding.gender = googleUser.sex;
                // The "google" open_type and the google eTypeLogin tell later steps which provider
                // supplied this identity.
                CState.userShareForBinding.open_type = "google";
                CState.userShareForBinding.mlogin = new DataLogin() { open_id = googleUser.openid, open_nick = googleUser.nickname, union_id = googleUser.unionid };//赋值旗舰版使用
                CState.userShareForBinding.eTypeLogin = ETypeLoginNew.google;//赋值绑定页面使用
                LoginEnd();
                // Stopped after LoginEnd whatever its outcome, so each Google result is submitted
                // only once.
                timerOther.Stop();
            }
        }
    }
}
