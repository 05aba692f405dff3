/*
 * Lets the user change the sticky-note window's settings and forwards each change to the owning
 * frmStart. The constructor, Ini and Window_Loaded fill the controls from shared CState values,
 * ini entries, the registry and network calls. Each click or selection handler then writes the new
 * value back to CState, or the ini file, and calls a frmStart method to apply it. A hotkey is
 * captured into listKeySys and listKeyUser by textBox_PreviewKeyDown but is only registered later,
 * either when the window background is clicked or after the frmShortCut dialog closes. Login
 * display is switched by EnableLogin, LoginShow and ExitLog, and closing the window clears
 * frmStart.wSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Collections;
using System.Diagnostics;
using System.Windows.Interop;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using LorroRix.Model;
using LorroRix.View;
using NPOI.SS.Formula.Functions;
using Newtonsoft.Json;

namespace LorroRix
{
    /// <summary>
    /// 基本属性设置窗口
    /// </summary>
    public partial class frmSetting : Window
    {
        /// <summary>
        /// Main window that receives every layer, skin, font, hotkey and login change made here;
        /// SetNewFrmMain can replace it while this window stays open.
        /// </summary>
        private frmStart frmMainPara = null;

        Brush b;
        ImageSource bbkg;
        DispatcherTimer t1;


        /// <summary>
        /// InitializeComponent must run before Ini and IniTip, because both write to named XAML
        /// controls. Ini never calls into frmMainPara, so assigning frmMainPara after Ini does no
        /// harm.
        /// </summary>
        public frmSetting(frmStart frmStart)
        {
            this.InitializeComponent();
            this.DataContext = CState.frmViewModelEntity;
            Ini();
            IniTip();
            frmMainPara = frmStart;
            // A uid different from CState.UidNull means a user is logged in; the VIP day count is
            // fetched only in that case.
            if (CState.userShare.myUid != CState.UidNull)
            {
                this.UserTb.Text = CState.userShare.nickname;
                this.txtId.Text = "uid:" + CState.userShare.myUid;
                EnableLogin(true);
                CState.frmViewModelEntity.mVipDays = CDBNetV2.vip_days();
               
            }
            else
                EnableLogin(false);
            // A null activity status hides the activity banner; otherwise its description goes
            // into the view model's recharge tip and the banner is shown.
            ModelRtnActivityStatus activeStatus = CDBNetV2.activity_status();
            if (null != activeStatus) 
            {
                CState.frmViewModelEntity.mRechargeTip = activeStatus.activity_desc;
                borderActivity.Visibility = Visibility.Visible;
            }
            else {
                borderActivity.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Rebinds to a new main window and refreshes only the login display; unlike the
        /// constructor, it fetches neither VIP days nor activity status.
        /// </summary>
        public void SetNewFrmMain(frmStart frmStart)
        {
            frmMainPara = frmStart;
            this.DataContext = CState.frmViewModelEntity;
            if (CState.userShare.myUid != CState.UidNull)
            {
                this.UserTb.Text = CState.userShare.nickname;
                this.txtId.Text = "uid:" + CState.userShare.myUid;
                EnableLogin(true);
            }
            else
                EnableLogin(false);
        }
        /// <summary>
        /// Loads icons and tooltips, fills the language list, and sets every checkbox and the
        /// hotkey text from stored state, without calling into frmMainPara.
        /// </summary>
        private void Ini()
        {
            mychkEmbed.SetMarginLeft(20);
            mychkNormal.SetMarginLeft(20);
            mychkTopMost.SetMarginLeft(18);
            mychkSimple.SetMarginLeft(20);
            mychkTran.SetMarginLeft(20);
            mychkNote.SetMarginLeft(18);

            this.CloseGrid.Background = CState.CvtBmpToBsh(Properties.Resources.NClose_Setting);
            this.UserGrid.Background = CState.CvtBmpToBsh(Properties.Resources.Nuser);
            this.LogOffGrid.Background = CState.CvtBmpToBsh(Properties.Resources.Nexist);
            this.CommentGrid.Background = CState.CvtBmpToBsh(Properties.Resources.comment);
            this.HelpGrid.Background = CState.CvtBmpToBsh(Properties.Resources.help);
            this.CopyGrid.Background = CState.CvtBmpToBsh(Properties.Resources.share);
            this.OfficialUrlGrid.Background = CState.CvtBmpToBsh(Properties.Resources.official);
            this.VipGrid.Background = CState.CvtBmpToBsh(Properties.Resources.vip);
            this.RechargeGrid.Background = CState.CvtBmpToBsh(Properties.Resources.Recharge);
            CommentGrid.ToolTip = CState.clan.GetLanFromEnum(EMulLanguage.tipComment);
            HelpGrid.ToolTip = CState.clan.GetLanFromEnum(EMulLanguage.tipHelp);
            CopyGrid.ToolTip = CState.clan.GetLanFromEnum(EMulLanguage.tipCopyUrl);
            OfficialUrlGrid.ToolTip = CState.clan.GetLanFromEnum(EMulLanguage.tipOfficial);

            // Languages are listed in the dictionary's enumeration order, so the stored language
            // index maps to a position in this list.
            Dictionary<string, string> dicLans = CState.clan.GetLans();
            foreach (KeyValuePair<string, string> pair in dicLans)
            {
                chkLanguage.Items.Add(pair.Value);
            }
            int index = CState.clan.GetLanUsingIndex();
            // A stored index past the end of the list leaves the combo box with no selection
            // rather than throwing.
            if (index < chkLanguage.Items.Count)
            {
                chkLanguage.SelectedIndex = index;
            }
            // The handler is attached only after the initial SelectedIndex is set, so filling the
            // list does not write the language back or rerun IniTip.
            chkLanguage.SelectionChanged += new SelectionChangedEventHandler(chkLanguage_SelectionChanged);

            // Auto-run is read from the registry using the executable path and cached in
            // CState.is_start_up before it sets the checkbox.
            CState.is_start_up = CRegistry.GetAutoRunNew(System.Windows.Forms.Application.ExecutablePath);
            mychkAutoRun.IsChecked = CState.is_start_up;

            //样式初始化
            int lType = CState.ini.IniReadInt("Form", "lType", (int)ETypeLayer.topmost);
            int fType = CState.ini.IniReadInt("Form", "fType", (int)ETypeForm.Note);
            switch (lType)
            {
                case (int)ETypeLayer.embed:
                    mychkEmbed.IsChecked = true;
                    SetChkLayerEnable(false);
                    break;
                case (int)ETypeLayer.normal:
                    mychkNormal.IsChecked = true;
                    SetChkLayerEnable(true);
                    break;
                case (int)ETypeLayer.topmost:
                default:
                    mychkTopMost.IsChecked = true;
                    SetChkLayerEnable(true); 
                    break;
            }
            switch (fType)
            {
                case (int)ETypeForm.Simple:
                    mychkSimple.IsChecked = true; 
                    break;
                case (int)ETypeForm.Transparency:
                    mychkTran.IsChecked = true;
                    break;
                case (int)ETypeForm.Note:
                default :
                    mychkNote.IsChecked = true;
                    break;
            }
           
            // Copies the registered hotkey into this window's own lists, so key presses captured
            // in textBox change the working lists and not CState until the hotkey is committed.
            foreach (HotKey.KeyFlags hot in CState.listKeySys )
            {
                listKeySys.Add(hot);
            }

            foreach (System.Windows.Forms.Keys hot in CState.listKeyUser )
            {
                listKeyUser.Add(hot);
            }

            // The text box and the shortcut button always show the same hotkey text.
            string hotStr = CMethod.GetHotKeyText(listKeySys, listKeyUser);
            textBox.Text = hotStr;
            btnShortCut.Content = hotStr;

            // Any nonzero stored sorption value counts as on.
            mychkSorption.IsChecked = CState.cSetting.sorption != 0;
        }

        /// <summary>
        /// Sets every visible label from the current language. chkLanguage_SelectionChanged calls
        /// it again so the window switches language immediately.
        /// </summary>
        private void IniTip()
        {
            tbMain.Text = CState.clan.GetLanFromEnum(EMulLanguage.tipSetting).ToUpper();
            tbLayer.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos);
            mychkEmbed.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos1);
            mychkNormal.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos2);
            mychkTopMost.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos3);
            tbSkin.Text = CState.clan.GetLanFromEnum(EMulLanguage.strSkin);
            mychkSimple.Text = CState.clan.GetLanFromEnum(EMulLanguage.strSkin1);
            mychkTran.Text = CState.clan.GetLanFromEnum(EMulLanguage.strSkin2);
            mychkNote.Text = CState.clan.GetLanFromEnum(EMulLanguage.strSkin3);
            chkAutoRun.Content = CState.clan.GetLanFromEnum(EMulLanguage.autoRun);
            this.tbVersion.Text = "V3.2.0";
            tbUrl.Text = CString.Url;
            LogOffTb.Text = CState.clan.GetLanFromEnum(EMulLanguage.Exit);
            mychkAutoRun.Text = CState.clan.GetLanFromEnum(EMulLanguage.autoRun);
            tbFontName.Text = CState.clan.GetLanFromEnum(EMulLanguage.Font);
            tbFontSize.Text = CState.clan.GetLanFromEnum(EMulLanguage.FontSize);
            tbFontColor.Text = CState.clan.GetLanFromEnum(EMulLanguage.FontColor);
            tbFontMargin.Text = CState.clan.GetLanFromEnum(EMulLanguage.FontMargin);
            tbHotKey.Text = CState.clan.GetLanFromEnum(EMulLanguage.hotKey);
            mychkSorption.Text = CState.clan.GetLanFromEnum(EMulLanguage.tipSorption);
            // The detailed descriptive tooltips are only set when the language at index 0 is in
            // use.
            if (CState.clan.GetLanUsingIndex() == 0)
            {
                #region 设置提示 
                ToolTipService.SetToolTip(mychkEmbed, "将程序窗口融入到电脑桌面壁纸中，窗口无法最小化，会始终停留在壁纸上，推荐配合极简模式使用");
                ToolTipService.SetToolTip(mychkNormal, "正常窗口模式，可最小化程序到系统托盘图标，推荐配合透明、便签模式使用");
                ToolTipService.SetToolTip(mychkTopMost, "程序的窗口始终位于所有程序的最顶层，推荐配合便签模式使用");
                ToolTipService.SetToolTip(mychkSimple, "融入桌面壁纸，普通状态无边框");
                ToolTipService.SetToolTip(mychkTran, "半透明风格");
                ToolTipService.SetToolTip(mychkNote, "小黄条经典风格");
                ToolTipService.SetToolTip(chkAutoRun, "允许小黄条开机自动运行，推荐开启"); 
                #endregion 
            }
 
        }

        /// <summary>
        /// 根据勾选的CheckBox设置窗体的显示位置或风格
        /// </summary>
        /// <param name="sender"></param>
        private void chks_Checked(myCheckBox sender)
        {
            myCheckBox chk = sender;

            #region 显示位置 
            if (chk == mychkEmbed)
            {
                frmMainPara.SetFormStyle(ETypeLayer.embed);
                SetChkLayerEnable(false);
            }
            else if (chk == mychkNormal)
            {
                frmMainPara.SetFormStyle(ETypeLayer.normal);
                SetChkLayerEnable(true);
                // Normal and topmost re-apply the currently checked skin after changing the layer;
                // embed does not.
                SetFormStyle();
            }
            else if (chk == mychkTopMost)
            {
                frmMainPara.SetFormStyle(ETypeLayer.topmost);
                SetChkLayerEnable(true);
                SetFormStyle();
            } 
            #endregion
            #region 壁纸透明风格 
            else if (chk == mychkSimple)
            {
                frmMainPara.SetFormStyle(ETypeForm.Simple);
            }
            else if (chk == mychkTran)
            {
                frmMainPara.SetFormStyle(ETypeForm.Transparency);
            }
            else if (chk == mychkNote)
            {
                frmMainPara.SetFormStyle(ETypeForm.Note);
            }  
            #endregion

        }

        /// <summary>
        /// Re-sends whichever skin box is checked to the main window; if none is checked, nothing
        /// is sent.
        /// </summary>
        private void SetFormStyle()
        {
            if (mychkSimple.IsChecked)
            {
                frmMainPara.SetFormStyle(ETypeForm.Simple);
            }
            else if (mychkTran.IsChecked)
            {
                frmMainPara.SetFormStyle(ETypeForm.Transparency);
            }
            else if (mychkNote.IsChecked)
            {
                frmMainPara.SetFormStyle(ETypeForm.Note);
            }
        }


        /// <summary>
        /// Moving focus out of textBox ends hotkey capture. If the captured keys differ from the
        /// registered ones, they are registered through SwitchHotKey. Any registration errors are
        /// reported once, and dicError is cleared so the same errors do not appear on the next
        /// click. Any exception here, including one from DragMove, is swallowed.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                if (CMethod.JudgeHotKeyChange(listKeySys, listKeyUser))
                {
                    string hotStr = CMethod.GetHotKeyText(listKeySys, listKeyUser);
                    textBox.Text = hotStr;
                    btnShortCut.Content = hotStr;
                    frmMainPara.SwitchHotKey(listKeySys, listKeyUser);
                    if (frmMainPara.hotKey.dicError.Count > 0)
                    {
                        MessageBox.Show(CState.clan.GetLanFromEnum(EMulLanguage.hotKeyErr));
                        frmMainPara.hotKey.dicError.Clear();
                    }
                }

                this.DragMove();
            }
            catch (Exception) { }  
        }

        //退出
        private void gridClose_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing raises Window_Closed, which clears the main window's reference to this
            // window.
            this.Close();
        }

        /// <summary>
        /// Handles the four link icons: the feedback page, help, copying the share text, and the
        /// official site.
        /// </summary>
        private void grids_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == this.CommentGrid)
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                // Only a uid above zero counts as a user here. Otherwise a guest identity is built
                // from the CPU id.
                if (CState.userShare.myUid > 0)
                {
                    args.Add("openid", CState.userShare.myUid.ToString());
                    args.Add("nickname", CState.userShare.nickname);
                    args.Add("avatar", "https://tucao.qq.com/static/v2/img/avatar/145.svg");
                }
                else {
                    args.Add("openid", CMethod.GetCpuID());
                    args.Add("nickname", "游客");
                    args.Add("avatar", "https://tucao.qq.com/static/v2/img/avatar/60.svg");
                }
                args.Add("clientVersion", "pc_3.2.0");
                args.Add("os", System.Environment.OSVersion.ToString());
                // Builds a query string in which every value is encoded and a null value becomes
                // empty. Each pair is followed by '&', so the string ends with one, for example
                // "openid=7&nickname=x&...&os=...&".
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                foreach (KeyValuePair<string, string> keyValuePair in args)
                {
                    stringBuilder.AppendFormat("{0}={1}&", keyValuePair.Key, CMethod.EncodeStr(keyValuePair.Value ?? ""));
                }
                NavigateUrl("https://support.qq.com/product/YOUR_PRODUCT_ID?" + stringBuilder.ToString());
            }
            else if (grid == this.HelpGrid)
            {
                NavigateUrl("http://www.stickynote.example/使用说明");
            }
            else if (grid == this.CopyGrid)
            {

                // Any clipboard failure is ignored, so the copy silently does nothing.
                try
                {
                    System.Windows.Clipboard.SetText("小黄条：能嵌入windows桌面的跨平台todolist。下载地址：www.stickynote.example");
                }
                catch (Exception) { }
            }
            else if (grid == this.OfficialUrlGrid)
            {
                NavigateUrl("http://www.stickynote.example");
            }
        }
        /// <summary>
        /// 设置登录是否可点击
        /// </summary>
        public void EnableLogin(bool state)
        {
            if (state)
            {
                CState.fStart.SetStateLoginOrNot(true);
                cvCharge.Visibility = Visibility.Visible; 
            }
            else
            {
                CState.fStart.SetStateLoginOrNot(false);
                LogOffGrid.Visibility = Visibility.Collapsed;
                LogOffTb.Visibility = Visibility.Collapsed;
                UserTb.Text = CState.clan.GetLanFromEnum(EMulLanguage.login);
                txtId.Text = "";
                cvCharge.Visibility = Visibility.Collapsed;
            }
        }

        //退出登录
        private void ExitLog()
        {
            // The login display is reset only when ExitUser reports success; otherwise it is left
            // unchanged.
            if (frmMainPara.ExitUser())
                EnableLogin(false);
        }
        //弹窗登录
        private void LoginShow()
        {
            // Skipped entirely while userShare.enabled is set. The login dialog is modal, so the
            // uid check after it sees the result of that login attempt.
            if (!CState.userShare.enabled)
            {
                frmLoginNew2 login = new frmLoginNew2();
                login.Topmost = true;
                login.ShowDialog();
                if (CState.userShare.myUid != CState.UidNull)
                {
                    this.UserTb.Text = CState.userShare.nickname;
                    this.txtId.Text = "uid:" + CState.userShare.myUid;
                    LogOffGrid.Visibility = Visibility.Visible;
                    LogOffTb.Visibility = Visibility.Visible;
                    
                    CState.fStart.SetStateLoginOrNot(true);
                    EnableLogin(true);

                    try
                    {
                        frmMainPara.StartBwTodo(true);
                    }
                    catch (Exception) { }
                }
                else
                {
                    UserTb.Text = CState.clan.GetLanFromEnum(EMulLanguage.login);
                    txtId.Text = "";
                }   
            }
        }
        //样式设置
        public void SetChkLayerEnable(bool b)
        {
        }

        private void tbUrl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The displayed URL text itself is opened.
            NavigateUrl(tbUrl.Text);
        }

        private void chkLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared; that case is ignored so nothing
            // invalid is stored.
            if (chkLanguage.SelectedIndex >= 0)
            {
                CState.clan.WriteLanUsing(chkLanguage.SelectedIndex);
                IniTip();
            }
        }

        /// <summary>
        /// Makes each group of three boxes behave like radio buttons. Clicking an already checked
        /// box does nothing, so a group never ends up with no box checked. For example, clicking
        /// Note while Tran is checked checks Note, clears Simple and Tran, then applies Note.
        /// </summary>
        private void myChkClick(object sender, MouseButtonEventArgs e)
        {
            myCheckBox[] chkLayers = { this.mychkEmbed, this.mychkNormal, this.mychkTopMost, };
            myCheckBox[] chkForms = { this.mychkSimple, this.mychkTran, this.mychkNote };

            myCheckBox chk = sender as myCheckBox;
            if (chkLayers.Contains(chk))
            {
                if (!chk.IsChecked)
                {
                    chk.IsChecked = true;
                    foreach (myCheckBox temp in chkLayers)
                    {
                        if (chk != temp)
                            temp.IsChecked = false;
                    }
                    this.chks_Checked(chk);
                }
            }
            else if (chkForms.Contains(chk))
            {
                if (!chk.IsChecked)
                {
                    chk.IsChecked = true;
                    foreach (myCheckBox temp in chkForms)
                    {
                        if (chk != temp)
                            temp.IsChecked = false;
                    }
                    this.chks_Checked(chk);
                }
            }
            else if (this.mychkAutoRun == chk)
            {
                // Auto-run and sorption are plain toggles: the box is flipped first, and its new
                // state is what gets applied.
                this.mychkAutoRun.IsChecked = !this.mychkAutoRun.IsChecked; 
                CState.fStart.SetAutoRun(this.mychkAutoRun.IsChecked);
            }
            else if (this.mychkSorption == chk)
            {
                this.mychkSorption.IsChecked = !this.mychkSorption.IsChecked;
                // Sorption is stored as 1 or 0, written to the ini file, and pushed to every board
                // the main window holds.
                CState.cSetting.sorption = this.mychkSorption.IsChecked ? 1 : 0;
                CState.ini.IniWriteInt(CString.iniSection,CString.iniSorption, CState.cSetting.sorption);
                CState.fStart.ApplyToBoards(s => s.Sorption = this.mychkSorption.IsChecked);
            }
        }

        /// <summary>
        /// The user icon opens login and the logout icon logs out; tb_Click gives the matching text
        /// blocks the same actions.
        /// </summary>
        private void grids_Click(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid != null)
            {
                if (grid.Equals(UserGrid))
                {
                    LoginShow();
                }
                else if (grid.Equals(this.LogOffGrid))
                {
                    ExitLog();
                }

            }
        }

        private void tb_Click(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb != null)
            {
                if (tb.Equals(UserTb))
                {
                    LoginShow();
                }
                else if (tb.Equals(LogOffTb))
                {
                    ExitLog();
                }
            }
        }
        /// <summary>
        /// 充值弹出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cvCharge_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null or empty product list shows a retry message instead of the recharge dialog.
            List<ProductItem> products = CDBNetV2.product_list();
            if (null != products && products.Count > 0) {
                frmRecharge vipRecharge = new frmRecharge(products);
                vipRecharge.ShowDialog();
            }
            else
            {
                string strMsg = "未查询到产品列表，请稍后再试！";
                WinMessage msg = new WinMessage(strMsg);
                msg.ShowDialog();
            }
          
        }
 
        /// <summary>
        /// 窗体已加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fonts are listed sorted by family name. The current family is selected by its Source
            // string; if that name is not in the list, nothing is selected.
            ICollection<FontFamily> col = Fonts.SystemFontFamilies;
            if (col !=null && col.Count > 0)
            {
                var items = from item in Fonts.SystemFontFamilies
                            orderby item.Source
                            select item;
                if (items != null)
                {
                    foreach (FontFamily font in items)
                    {
                        this.cbbFont.Items.Add(font.Source);
                    }
                    this.cbbFont.SelectedItem =CState.fontFamily.Source;
                }
               
            }
            this.RectFontColor.Fill = CState.fontColor;

            // Font sizes offered are 14, 16, 18, 20, 22 and 24. A stored size that is not one of
            // these, such as 15, leaves no selection.
            for (int i = 14; i <= 24; i += 2)
            {
                cbbFontSize.Items.Add(i);
            }

            for (int i = 1; i <= 5; i++)
            {
                cbbFontMargin.Items.Add(i);

            }
            cbbFontSize.SelectedItem = ((int)CState.fontSize);

            cbbFontMargin.SelectedItem = CState.fontMargin;


            // The size and margin handlers are attached after the initial selections, so setting
            // those values does not trigger a font refresh.
            cbbFontSize.SelectionChanged += new SelectionChangedEventHandler(cbbsChanged);
            cbbFontMargin.SelectionChanged += new SelectionChangedEventHandler(cbbsChanged);
 
        }
 
        /// <summary>
        /// Runs once: it drops Topmost and stops its own timer.
        /// </summary>
        private void t1_Tick(object sender, EventArgs e)
        {
            this.Topmost = false;
            this.t1.Stop();
        }

        //匹配字体
        private void cbbsChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb != null)
            {
                if (cb == cbbFont)
                {
                    try
                    {
                        // Any exception while building the font family, such as one from a null
                        // selection, is swallowed and the current font is kept.
                        CState.fontFamily = new FontFamily(cbbFont.SelectedValue.ToString());
                        this.frmMainPara.SetFontRefresh();
                    }
                    catch (Exception) { }
                }
                else if (cb == cbbFontSize)
                {
                    // The size items were added as boxed ints, so unboxing the selected value
                    // gives the size directly.
                    CState.fontSize = (int)cbbFontSize.SelectedValue;
                    this.frmMainPara.SetFontRefresh();
                }
                else if (cb == cbbFontMargin)
                {
                    // A margin that fails to parse, or parses to zero or less, falls back to 1.
                    // The margin is set before the refresh so the refresh uses it.
                    int temp = 1;
                    Int32.TryParse(cbbFontMargin.SelectedItem.ToString(), out temp);
                    if (temp <= 0) temp = 1;
                    this.frmMainPara.SetMargin(temp);
                    this.frmMainPara.SetFontRefresh();
                }
 
            }
        }

        /// <summary>
        /// The hotkey being edited: modifier flags in listKeySys and at most one ordinary key in
        /// listKeyUser.
        /// </summary>
        List<HotKey.KeyFlags> listKeySys =new List<HotKey.KeyFlags>();//系统快捷键
        List<System.Windows.Forms.Keys> listKeyUser = new List<System.Windows.Forms.Keys>();//用户快捷键
        private void btnsClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                if (btn == this.btnShortCut)
                {
                    // The shortcut dialog is modal and receives the main window, so the lines
                    // after ShowDialog run once it has closed.
                    frmShortCut shortCut = new frmShortCut(frmMainPara);
                    shortCut.ShowDialog();
                    // The dialog commits its keys to CState, so this window's copies follow them;
                    // otherwise the next click here would register the old hotkey again.
                    listKeySys = new List<HotKey.KeyFlags>(CState.listKeySys);
                    listKeyUser = new List<System.Windows.Forms.Keys>(CState.listKeyUser);
                    string hotStr = CMethod.GetHotKeyText(CState.listKeySys , CState.listKeyUser);
                    textBox.Text = hotStr;
                    btnShortCut.Content = hotStr;
                }
            }
        }

        /// <summary>
        /// Rebuilds the hotkey from every key currently held down, not from e.Key, so a combination
        /// pressed in any order is captured as a whole.
        /// </summary>
        private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.listKeySys.Clear();
            this.listKeyUser.Clear();
            List<int> tempList = new List<int>();//防止一个键被记录2次

            //系统快捷键 判断
            foreach (var pair in CMethod.DicSysKey)
            {
                if (System.Windows.Input.Keyboard.IsKeyDown(pair.Key))
                    this.listKeySys.Add(pair.Value);
            }


            // Several Key names share one numeric value, so tempList makes each value be checked
            // only once. Modifier keys are already covered by DicSysKey and are skipped.
            foreach (Key enumKey in Enum.GetValues(typeof(Key)))
            {

                int iKeyValue = (int)enumKey;
                if (tempList.Contains(iKeyValue))
                    continue;
                tempList.Add(iKeyValue);
                if (CMethod.DicSysKey.ContainsKey(enumKey))
                    continue;
                if (enumKey == Key.None)
                    continue;
                else if (System.Windows.Input.Keyboard.IsKeyDown(enumKey))
                {
                    var vk = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(enumKey);
                    string strKey = LorroRix.Helper.User32Helper.KeyCodeToStr(vk);

                    //大部分键盘快捷用户设置都是不能通过shift alt ctrl的任意组合来表示的，因此无需判断
                    if (!string.IsNullOrWhiteSpace(strKey))
                    {
                        this.listKeyUser.Add(vk);
                        // Stops at the first held key that has a displayable name, so at most one
                        // ordinary key is kept.
                        break;
                    }

                }
            }

            // Validation: an ordinary key on its own is accepted only if it is F1–F12. A single
            // modifier with no ordinary key is rejected. Exactly Ctrl+C or Ctrl+V is rejected. Any
            // combination containing Delete or Backspace is rejected.
            bool flag = true;
            if (this.listKeyUser.Count == 1 && listKeySys.Count == 0)
            {
                if (listKeyUser[0] < System.Windows.Forms.Keys.F1 || listKeyUser[0] > System.Windows.Forms.Keys.F12)
                    flag = false;
            }
            else if (this.listKeyUser.Count == 0)
            {
                // With no ordinary key, two modifiers such as Ctrl+Shift pass this check, and
                // pressing nothing leaves both lists empty and also passes.
                if (this.listKeySys.Count == 1)//只有单ctrl、单alt、单shift
                    flag = false;
            }
            else if (this.listKeySys.Count == 1 && this.listKeySys.Contains(HotKey.KeyFlags.Ctrl) && this.listKeyUser.Count == 1 &&
                (this.listKeyUser.Contains(System.Windows.Forms.Keys.C) || this.listKeyUser.Contains(System.Windows.Forms.Keys.V)))//CTRL + C CTRL + V
            {
                flag = false;
            }
            else
            {
                //修改，删除，退格快捷键不支持
                if (this.listKeyUser.Contains(System.Windows.Forms.Keys.Delete) || this.listKeyUser.Contains(System.Windows.Forms.Keys.Back))
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }

            }
            // A rejected combination empties both lists, so the text shows the empty-hotkey text
            // and clicking the background later commits nothing invalid.
            if (!flag)
            {
                this.listKeySys.Clear();
                this.listKeyUser.Clear();
            }

            string hotStr = CMethod.GetHotKeyText(listKeySys, listKeyUser);
            textBox.Text = hotStr;
            btnShortCut.Content = hotStr;

            // Marking the event handled keeps the pressed keys from being typed into textBox, so
            // its text stays the formatted hotkey.
            e.Handled = true;
        }


        private void Canvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the Windows Forms color picker. Its channels, alpha included, are copied into a
            // WPF brush, which is stored as the font color and shown in the preview rectangle.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            System.Windows.Forms.DialogResult result = cd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                SolidColorBrush sb = new SolidColorBrush(System.Windows.Media.Color.FromArgb(cd.Color.A, cd.Color.R, cd.Color.G, cd.Color.B));
                CState.fontColor = sb;
                this.RectFontColor.Fill = sb;
                this.frmMainPara.SetFontRefresh();
            }
        }

        /// <summary>
        /// Activity window currently open from here, if any; Window_Activated uses it to re-center
        /// the window, and its Closed handler sets it back to null.
        /// </summary>
        frmActivity f =null;
        private void RechargeBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
             f = new frmActivity();
             // Centers the activity window over this window. For example, Left 100 and Width 400
             // with a 200-wide activity window gives 100 + (400 - 200) / 2 = 200.
             f.Left = this.Left + (this.Width - f.Width) / 2;
             f.Top = this.Top + (this.Height - f.Height) / 2;
             f.Closed += (object o, EventArgs e1) => f=null ;
             f.Topmost = true;
             f.ShowDialog();
        }


        /// <summary>
        /// 打开浏览器打开某url
        /// </summary>
        /// <param name="url"></param>
        private void NavigateUrl(string url)
        {
            // Any failure to start the URL handler is reported through fStart.ShowText instead of
            // being thrown.
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                CState.fStart.ShowText(ex.Message);
            }

        }

        /// <summary>
        /// Clears the reference held on frmStart, so that a new settings window is created the next
        /// time it is needed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {

            frmMainPara.wSetting = null;
        }

        /// <summary>
        /// While the activity window is open, reactivating this window re-centers it over the
        /// current position and brings it to the front.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {

            if (null != f) 
            {
                f.Left = this.Left + (this.Width - f.Width) / 2;
                f.Top = this.Top + (this.Height - f.Height) / 2;
                f.Activate();
            }
        }
    }
}
