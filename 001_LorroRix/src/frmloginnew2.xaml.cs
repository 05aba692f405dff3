/*
 * Drives the main sign-in window: a chooser of providers, plus one email form used for both
 * sign-up and login. In gridsClick, gridBack returns to the chooser and gridClose closes the
 * window. The provider controls open frmLogin2 modally, and when that dialog reports success,
 * LoginEnd sends CState.userShare to the server. For email, btnsClick switches the form's mode and
 * checks the address and password length. It registers first when in sign-up mode, then
 * loginFromMail fills userShare and calls LoginEnd. On success the user info is saved through CDB,
 * DialogResult becomes true and the window closes; on failure the server's error text is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace LorroRix
{
    /// <summary>
    /// frmLoginNew2.xaml 的交互逻辑
    /// </summary>
    public partial class frmLoginNew2 : Window
    {
        /// <summary>
        /// One network object serves both the registration and the login requests.
        /// </summary>
        CDBNetV2 net = new CDBNetV2();
        /// <summary>
        /// 0 for sign-up, 1 for login, set together with the matching ChangePx call in btnsClick.
        /// </summary>
        int loginFlag = 0;

        public frmLoginNew2()
        {
            InitializeComponent();
            this.DataContext = CState.frmViewModelEntity;
            loginTypeSelect.Visibility = Visibility.Visible;
            IniUI();
            // Routing through gridsClick with gridBack puts the window in its opening state:
            // chooser visible, back arrow and email form hidden.
            gridsClick(gridBack, null);

        }

        /// <summary>
        /// Fills every image background with a resource bitmap converted to a brush. IniTip must
        /// run before the hint calls, because they read each box's hint from its DataContext. Until
        /// IniTip sets it, that DataContext is the window's inherited view model.
        /// </summary>
        private void IniUI()
        {
            this.Title = CState.cTipTxt.loginTitle;
            gridClose.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.NClose);
            gridLogin.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nlogo);
            gridBack.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.NBack);
            gridNick.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.NNick);
            gridMail.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.NMail);
            gridPwd.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.NPassword);

            btnLoginWX.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nweixin);
            btnLoginFacebook.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nfacebook);
            btnLoginGoogle.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Ngoogle);
            btnLoginQQ.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.qq);

            IniTip();

            SetTextBoxHintUser(tboxNick);
            SetTextBoxHintUser(tboxMail);
            SetPasswordHintUser(pboxPwd);

            this.tbErrMain.Text = "";

        }

        #region Click

        /// <summary>
        /// One handler serves three buttons, told apart by reference. The two mode buttons differ
        /// only in the label, loginFlag and ChangePx argument. btnLogin checks in order: empty
        /// address, password shorter than 6, longer than 16. The first failure shows its message
        /// and stops. For example, a 5-character password shows strErrPwdShort and nothing is sent.
        /// </summary>
        private void btnsClick(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            tbErr.Text = "";
            if (b.Equals(btnEmailSignIn))
            {

                btnLogin.Content = CState.clan.GetLanFromEnum(EMulLanguage.strSignUp);
                loginFlag = 0;
                ChangePx(0);
                gridBack.Visibility = Visibility.Visible; ;
                gridContainer.Visibility = Visibility.Hidden;
                gridContainerMail.Visibility = this.Visibility;
            }
            else if (b.Equals(btnEmailLogin))
            {
                btnLogin.Content = CState.clan.GetLanFromEnum(EMulLanguage.strLogin);
                loginFlag = 1;
                ChangePx(1);
                gridBack.Visibility = Visibility.Visible; ;
                gridContainer.Visibility = Visibility.Hidden;
                gridContainerMail.Visibility = this.Visibility;
            }
            else if (b.Equals(btnLogin))
            {
                // Only emptiness is checked. The hint is drawn as a background brush, not as text,
                // so an untouched box really has length 0.
                if (tboxMail.Text.Length == 0)
                {
                    this.tbErr.Text = CState.clan.GetLanFromEnum(EMulLanguage.strErrEmail);
                    return;
                }
                // Accepted lengths are 6 to 16 inclusive: 16 passes, 17 shows tipLengthMaxErr.
                if (pboxPwd.Password.Length < 6)
                {
                    this.tbErr.Text = CState.clan.GetLanFromEnum(EMulLanguage.strErrPwdShort);
                    return;
                }
                if (pboxPwd.Password.Length > 16)
                {
                    this.tbErr.Text = CState.clan.GetLanFromEnum(EMulLanguage.tipLengthMaxErr);
                    return;
                }

                // The mode is read from the nickname row's visibility, which ChangePx sets
                // (Visible for sign-up, Hidden for login), not from loginFlag.
                if (gridNick.Visibility == System.Windows.Visibility.Visible)
                {
                    string retErr;
                    // Login is tried only after registration succeeds; otherwise the server's
                    // error text replaces the form's error line.
                    bool isSuccess = net.RegisterMail(tboxNick.Text, tboxMail.Text, pboxPwd.Password, out retErr);
                    if (isSuccess)
                    {
                        loginFromMail();
                    }
                    else
                    {
                        this.tbErr.Text = retErr;
                    }
                }
                else
                {
                    loginFromMail();
                }

            }
        }

        /// <summary>
        /// Rebuilds the shared record for email login. userShare.pwd keeps the password as typed,
        /// while mlogin.passwd holds CMethod.GetMD5 of it. Earlier error text is cleared first.
        /// </summary>
        private void loginFromMail()
        {
            tbErr.Text = "";
            CState.userShare.mail = tboxMail.Text;
            CState.userShare.pwd = pboxPwd.Password;
            CState.userShare.open_type = "mail";
            CState.userShare.eTypeLogin = ETypeLoginNew.mail;
            CState.userShare.mlogin = new Model.DataLogin() { mail = tboxMail.Text, passwd = CMethod.GetMD5(pboxPwd.Password) };
            LoginEnd();
        }

        private void LoginEnd()
        {
            string retErr;
            bool isSuccess = net.Login_V2(CState.userShare, out retErr);
            if (isSuccess)
            {
                if (CState.userShare.open_type == "mail")
                {
                    int indexOfAt = CState.userShare.mail.IndexOf("@");
                    CState.userShare.nickname = CState.userShare.mail.Substring(0, indexOfAt);
                    CState.userShare.unionid = CState.userShare.mail;
                }

                CDB.SetUserInfo(CState.userShare);
                this.DialogResult = true;
                Close();
                CState.userShare.enabled = true;
            }
            else
            {
                // The error is written to both the form's line and the main line, so it is visible
                // whichever panel is showing.
                this.tbErr.Text = retErr;
                this.tbErrMain.Text = retErr;
            }
        }

        #endregion



        /// <summary>
        /// Lays out the email form on the canvas. Every constant is shifted up by diff = 103; the
        /// mail row sits at 179 - 103 = 76 in sign-up mode and at 144 - 103 = 41 in login mode.
        /// Flag 0 shows the nickname row, tip and third underline. Flag 1 hides them and moves the
        /// remaining rows up. Any other value changes nothing.
        /// </summary>
        private void ChangePx(int flag)
        {
            int diff = 103;
            if (flag == 0)
            {
                Canvas.SetTop(gridNick, 127 - diff);
                Canvas.SetTop(gridMail, 179 - diff);
                Canvas.SetTop(gridPwd, 229 - diff);
                Canvas.SetTop(tboxNick, 127 - diff);
                Canvas.SetTop(tboxMail, 179 - diff);
                Canvas.SetTop(pboxPwd, 229 - diff);
                Canvas.SetTop(btnLogin, 289 - diff);
                Canvas.SetTop(tbTip, 349 - diff);
                Canvas.SetTop(tbErr, 379 - diff);
                gridNick.Visibility = Visibility.Visible;
                tboxNick.Visibility = Visibility.Visible;
                tbTip.Visibility = Visibility.Visible;
                Canvas.SetTop(line1, 157 - diff);
                Canvas.SetTop(line2, 208 - diff);
                Canvas.SetTop(line3, 259 - diff);
                line3.Visibility = Visibility.Visible;
            }
            else if (flag == 1)
            {
                Canvas.SetTop(gridMail, 144 - diff);
                Canvas.SetTop(gridPwd, 195 - diff);
                Canvas.SetTop(tboxMail, 144 - diff);
                Canvas.SetTop(pboxPwd, 195 - diff);
                Canvas.SetTop(btnLogin, 265 - diff);
                Canvas.SetTop(tbErr, 333 - diff);
                gridNick.Visibility = Visibility.Hidden;
                tboxNick.Visibility = Visibility.Hidden;
                tbTip.Visibility = Visibility.Hidden;
                Canvas.SetTop(line1, 174 - diff);
                Canvas.SetTop(line2, 225 - diff);
                line3.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens frmLogin2 modally with binding off, so it fills CState.userShare rather than the
        /// binding record. Only a true result, which that window sets after a complete sign-in,
        /// leads to LoginEnd. A null or false result just restores the fixed title and Topmost.
        /// </summary>
        private void IniNavigate(ETypeLoginNew loginType)
        {
            frmLogin2 frm = new frmLogin2(loginType, false);
            frm.Topmost = true;
            bool? isNewUser = frm.ShowDialog();
            if (isNewUser == true)
            {
                LoginEnd();
            }
            this.Title = "登录";
            Topmost = true;
            return;
        }

        /// <summary>
        /// Hint strings are stored as each input's DataContext, where the hint helpers and
        /// SetTBoxNull read them back.
        /// </summary>
        private void IniTip()
        {
            this.tboxNick.DataContext = CState.clan.GetLanFromEnum(EMulLanguage.strEnterNick);
            this.tboxMail.DataContext = CState.clan.GetLanFromEnum(EMulLanguage.strEnterEmail);
            this.pboxPwd.DataContext = CState.clan.GetLanFromEnum(EMulLanguage.strEnterPassword);
            tbTip.Text = CState.clan.GetLanFromEnum(EMulLanguage.strEmailTip);
            tbMore.Text = CState.clan.GetLanFromEnum(EMulLanguage.strMore);
            btnEmailSignIn.Content = CState.clan.GetLanFromEnum(EMulLanguage.strEmailSignUp);
            btnEmailLogin.Content = CState.clan.GetLanFromEnum(EMulLanguage.strEmailLogin);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            LorroRix.Helper.User32Helper.RemoveIcon(this);
        }

        /// <summary>
        /// Any sender that is not a Grid is ignored. The constructor calls this with gridBack and a
        /// null event argument, which the method never reads. The provider controls are matched
        /// with Equals, so only that same control instance matches.
        /// </summary>
        private void gridsClick(object sender, MouseButtonEventArgs e)
        {

            Grid g = sender as Grid;

            if (g != null)
            {
                if (g == gridBack)
                {

                    gridContainer.Visibility = Visibility.Visible; ;
                    gridBack.Visibility = Visibility.Hidden;
                    gridContainerMail.Visibility = Visibility.Hidden;
                }
                else if (g == gridClose)
                {
                    Close();
                }
                else
                {
                    if (g.Equals(btnLoginWX))
                    {
                        IniNavigate(ETypeLoginNew.weixin);
                    }
                    else if (g.Equals(btnLoginFacebook))
                    {
                        IniNavigate(ETypeLoginNew.facebook);
                    }
                    else if (g.Equals(btnLoginGoogle))
                    {
                        IniNavigate(ETypeLoginNew.google);
                    }
                    else if (g.Equals(btnLoginQQ))
                    {
                        IniNavigate(ETypeLoginNew.qq);
                    }
                }
            }

        }

        /// <summary>
        /// Placeholder kept in the text itself. On focus, text equal to the hint is cleared and the
        /// normal style restored. On leaving, empty text is replaced by the hint in italics. A user
        /// entry identical to the hint is therefore treated as empty.
        /// </summary>
        private void SetTBoxNull(TextBox tb, bool focus)
        {
            if (focus)
            {
                tb.FontStyle = FontStyles.Normal;
                if (tb.Text == tb.DataContext.ToString())
                {
                    tb.Text = "";
                }
            }
            else
            {
                if (tb.Text == "" || tb.Text == tb.DataContext.ToString())
                {
                    tb.Text = tb.DataContext.ToString();
                    tb.FontStyle = FontStyles.Italic;
                }
            }
        }



        /// <summary>
        /// Refreshes the hint on each edit of the two text boxes; any other sender is ignored.
        /// </summary>
        private void tboxs_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == tboxNick)
            {
                SetTextBoxHintUser(tboxNick);
            }
            else if (sender == tboxMail)
            {
                SetTextBoxHintUser(tboxMail);
            }
        }

        private void pboxPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            SetPasswordHintUser(pboxPwd);
        }

        /// <summary>
        /// Shows the hint as a VisualBrush background while the box is empty and removes it once
        /// there is any text. Text itself is left untouched, so the checks in btnsClick see an
        /// empty box as empty.
        /// </summary>
        private void SetTextBoxHintUser(TextBox tb)
        {
            if (tb.Text.Length == 0)
            {
                VisualBrush vbr = CMethod.GetHintBrush(tb, tb.DataContext.ToString());
                tb.Background = vbr;
            }
            else
            {
                tb.Background = null;
            }
        }

        /// <summary>
        /// Same scheme for the PasswordBox, which has no Text property to hold a placeholder.
        /// </summary>
        private void SetPasswordHintUser(PasswordBox tbpwd)
        {
            if (tbpwd.Password.Length == 0)
            {
                VisualBrush vbr = CMethod.GetHintBrush(tbpwd, tbpwd.DataContext.ToString());
                tbpwd.Background = vbr;
            }
            else
            {
                tbpwd.Background = null;
            }
        }

        /// <summary>
        /// The window has no title bar, so pressing anywhere on it drags the window. DragMove
        /// throws when the left button is no longer pressed, for example when this press opened a
        /// provider's window that was then closed. The empty catch lets the press be ignored then.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Hover turns the button to a green fill (RGB 66, 185, 77) with white text; btnMouseLeave
        /// swaps the two colours back.
        /// </summary>
        private void btnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Button b = sender as Button;
            b.Background = new SolidColorBrush(Color.FromRgb(66, 185, 77));
            b.Foreground = Brushes.White;
        }
        private void btnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Button b = sender as Button;
            b.Foreground = new SolidColorBrush(Color.FromRgb(66, 185, 77));
            b.Background = Brushes.White;
        }
    }
}
