/*
 * Lets the user edit one board's name, tag filter and display settings in a small draggable
 * window. The constructor builds tag chips from CState.fStart.listBingObsTag, with a leading
 * no-tag chip, and checks them from the board's saved filter rule. It then loads the board's
 * stored setting object, or a default one, into the sliders, colour swatches, font list and check
 * boxes. The click handlers make the three window-mode boxes act as one choice and keep "view all"
 * apart from the individual tags. Confirm writes the controls back, creates or modifies the board
 * and its settings locally and over the network, updates the shared dictionaries in CState.fStart,
 * and then opens or restyles the board's WinMain before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LorroRix.Model;
using LorroRix.ViewCtrl;
using Qiniu.Util;
using LorroRix.EnumClass;
using System.Data;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Interop;

namespace LorroRix.View
{
    /// <summary>
    /// WinBoardSetting.xaml 的交互逻辑
    /// </summary>
    public partial class WinBoardSetting : Window
    {
        /// <summary>
        /// The board passed to the constructor; Confirm writes the name, filter rule, times and a
        /// new id back onto this same object.
        /// </summary>
        ModelBoard modelBoard = null;
        /// <summary>
        /// Holds m.GetImportInfo(), taken in the constructor before modelBoard is assigned or
        /// edited.
        /// </summary>
        string importInfoBak = string.Empty;//传参时备份导入信息

        /// <summary>
        /// Tag chips in display order: slot 0 is the no-tag chip and the rest follow
        /// listBingObsTag. Stays null when listBingObsTag is null.
        /// </summary>
        OtherPro.ViewCtr.uBorderTextBlock[] uArrayTag = null;//除开全部todo

        /// <summary>
        /// Settings being edited: the entry from dicBoardSetting for an existing board, otherwise
        /// GetDefaultModelBoardSetting().
        /// </summary>
        ModelBoardSetting mSet = null;
        public WinBoardSetting(ModelBoard m)
            : base()
        {
            this.InitializeComponent();

            // An empty or whitespace board_id marks a new board; Confirm uses the same test to
            // choose between creating and modifying.
            if (string.IsNullOrWhiteSpace(m.board_id))
            {
                this.uh.Title = "新建看板";
            }
            else
            {
                this.uh.Title = CState.clan.GetLanFromEnum(EMulLanguage.strBoardSet);
            }

            this.mychkViewAllTodo.Text = CState.clan.GetLanFromEnum(EMulLanguage.strViewAllTodo);
            this.tbTagDes.Text = CState.clan.GetLanFromEnum(EMulLanguage.strTagDes);
            this.mychkEmbed.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos1);
            this.mychkNormal.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos2);
            this.mychkTopMost.Text = CState.clan.GetLanFromEnum(EMulLanguage.strPos3);

            this.tbBkgOpacityTitle.Text = CState.clan.GetLanFromEnum(EMulLanguage.strBkgOpacityTitle);
            this.tbBkgColor.Text = CState.clan.GetLanFromEnum(EMulLanguage.strBkgColor);
            this.tbFontSizeTitle.Text = CState.clan.GetLanFromEnum(EMulLanguage.FontSize);
            this.tbFontMarginTitle.Text = CState.clan.GetLanFromEnum(EMulLanguage.FontMargin);
            this.tbFontName.Text = CState.clan.GetLanFromEnum(EMulLanguage.Font);
            this.tbFontColor.Text = CState.clan.GetLanFromEnum(EMulLanguage.FontColor);

            this.mychkSorption.Text = CState.clan.GetLanFromEnum(EMulLanguage.tipSorption);
            this.mychkBoardHide.Text = CState.clan.GetLanFromEnum(EMulLanguage.strBoardHide);

            
            // Keeps the window on top only while it is active, so other windows can cover it again
            // once focus leaves.
            this.Activated += delegate(object o, EventArgs e1)
            {
                this.Topmost = true;
            };
            this.Deactivated += delegate(object o, EventArgs e1)
            {
                this.Topmost = false;
            };
            this.Left = this.Top = 200;


            importInfoBak = m.GetImportInfo();

            modelBoard = m;


            #region 初始化布局
            if (CState.fStart.listBingObsTag != null)
            {
                // Count + 1 leaves slot 0 for the no-tag chip; for example, 3 tags give 4 slots
                // and iIndex runs from 1 to 3.
                uArrayTag = new OtherPro.ViewCtr.uBorderTextBlock[CState.fStart.listBingObsTag.Count + 1];
                int iIndex = 1;

                uArrayTag[0] = new OtherPro.ViewCtr.uBorderTextBlock()
                {
                    Height = 20,
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(9, 3, 9, 3),
                    FontSize = 12,
                    BrushCheckedBkg = this.FindResource("sBrushCommon") as LinearGradientBrush,
                    IsCanClick = true,
                    IsEnabled = true,
                    IsChecked = (m.board_filter_rule_TagList != null) ? m.board_filter_rule_TagList.contain_tag.Contains(CState.noTag) : false,
                    Text = "无标签",
                    Tag = CState.noTag,
                    Margin = new Thickness(0, 0, 12, 12),
                };
                spTags.Children.Add(uArrayTag[0]);

                foreach (var item in CState.fStart.listBingObsTag)
                {
                    ModelTag mT = item.Value;
                    uArrayTag[iIndex] = new OtherPro.ViewCtr.uBorderTextBlock()
                    {
                        Height = 20,
                        CornerRadius = new CornerRadius(10),
                        Padding = new Thickness(9, 3,9, 3),
                        FontSize = 12,
                        BrushCheckedBkg = this.FindResource("sBrushCommon") as LinearGradientBrush,
                        IsCanClick = true,
                        IsEnabled = true,
                        IsChecked = (m.board_filter_rule_TagList != null) ? m.board_filter_rule_TagList.contain_tag.Contains(mT.tag_id) : false,
                        Text = mT.tag_name,
                        Tag = mT.tag_id,
                        Margin = new Thickness(0, 0, 12, 12),
                    };
                    spTags.Children.Add(uArrayTag[iIndex]);

                    iIndex++;
                }

                // The handlers are attached only after every chip's IsChecked has been set, so the
                // initial values never reach Item_IsCheckedChange.
                foreach (var item in uArrayTag)
                {
                    item.IsCheckedChange += new RoutedEventHandler(Item_IsCheckedChange);
                }
            }
            


            // When the saved rule holds allTag, the view-all box is checked and every chip is
            // cleared, so the two states never show together.
            if (m.board_filter_rule_TagList != null && m.board_filter_rule_TagList.contain_tag.Contains(CState.allTag))
            {
                mychkViewAllTodo.IsChecked = true;
                SetAllTodoTagChange(true);
            }

            txtContent.Text = m.board_name;
            #endregion


            #region 初始化看板配置

            // A new board, or a board with no stored settings, gets defaults and puts focus in the
            // name box.
            if (!string.IsNullOrWhiteSpace(m.board_id) && CState.fStart.dicBoardSetting.ContainsKey(m.board_id))
            {
                mSet = CState.fStart.dicBoardSetting[m.board_id];
            }
            else
            {
                mSet = CState.fStart.GetDefaultModelBoardSetting();

                txtContent.Focus();
            }


            myCheckBox[] mCArr = new myCheckBox[] { mychkEmbed, mychkNormal, mychkTopMost };



            // Two columns: the display name shown in the combo and FontFamily.Source, which
            // becomes the selected value.
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("path");
            ICollection<FontFamily> fontFamilys = Fonts.SystemFontFamilies;
            if (fontFamilys != null && fontFamilys.Count > 0)
            {
                IOrderedEnumerable<FontFamily> odFonts = Fonts.SystemFontFamilies.OrderBy(item => item.Source);
                if(odFonts != null)
                {
                    XmlLanguage language_EN = XmlLanguage.GetLanguage("en-us");
                    XmlLanguage language_CN = XmlLanguage.GetLanguage("zh-cn");
                    foreach (FontFamily fontFm in odFonts)
                    {
                        // The zh-cn family name is preferred and en-us is the fallback. Families
                        // with neither name are left out of the list.
                        if (fontFm.FamilyNames.ContainsKey(language_CN))
                        {
                            dt.Rows.Add(fontFm.FamilyNames[language_CN], fontFm.Source);
                        }
                        else if (fontFm.FamilyNames.ContainsKey(language_EN))
                        {
                            dt.Rows.Add(fontFm.FamilyNames[language_EN], fontFm.Source);
                        }
                    }
                }
            }

            DataView dvx = dt.DefaultView;
            // Re-sorted by display name, because the OrderBy above sorts by Source, which can
            // differ from the name shown.
            dvx.Sort = "name";


            cbbFont.DisplayMemberPath = "name";
            cbbFont.SelectedValuePath = "path";
            cbbFont.ItemsSource = dvx;

            // Matched against the path column, so mSet.Font must be a FontFamily.Source string; if
            // no row matches, nothing is selected.
            cbbFont.SelectedValue = mSet.Font;


            mCArr[mSet.WinMode].IsChecked = true;
            // The slider shows transparency, not opacity: a stored Opacity of 0.8 gives a slider
            // value of 0.2, shown as "20%". Confirm applies the inverse.
            sliderBkgOpacity.Value = 1 - mSet.Opacity;
            RectBkgColor.Fill = new SolidColorBrush(mSet.BkgColor);

            sliderFontSize.Value = mSet.FontSize;
            sliderFontMargin.Value = mSet.FontInterval;
            RectFontColor.Fill = new SolidColorBrush(mSet.FontColor);

            mychkSorption.IsChecked = mSet.Sorption;
            mychkBoardHide.IsChecked = mSet.Hide;

            // Called directly with null args so the value labels match the loaded values even when
            // setting Value raised no change event.
            sliders_ValueChanged(this.sliderBkgOpacity, null);
            sliders_ValueChanged(this.sliderFontSize, null);
            sliders_ValueChanged(this.sliderFontMargin, null);

            // "2" in contain_list means done items are included on the board; Confirm builds the
            // list with "1" and adds "2" only when this box is checked.
            if (m.board_filter_rule_TagList.contain_list != null && m.board_filter_rule_TagList.contain_list.Contains("2"))
            {
                mychkBoardViewDone.IsChecked = true;
            }
            #endregion
        }

        /// <summary>
        /// Checking any chip turns view-all off, while unchecking a chip leaves view-all alone.
        /// Setting the box here does not call SetAllTodoTagChange, so the other chips keep their
        /// state.
        /// </summary>
        void Item_IsCheckedChange(object sender, RoutedEventArgs e)
        {
            OtherPro.ViewCtr.uBorderTextBlock um = sender as OtherPro.ViewCtr.uBorderTextBlock;
            if(um.IsChecked && mychkViewAllTodo.IsChecked)
            {
                mychkViewAllTodo.IsChecked = false;
            }
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// DragMove throws when the left button is no longer down; that exception is ignored so a
        /// click that is not a drag does nothing.
        /// </summary>
        private void uHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception ex) { }
        }

        #region 顶部栏功能

        private void uHeader_CloseEx(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Collects the edits into modelBoard and mSet, saves both, then creates or updates the
        /// board's WinMain. The rule comparison must use the old filter rule, so it runs before the
        /// rule is replaced.
        /// </summary>
        private void uHeader_Confirm(object sender, RoutedEventArgs e)
        {
            modelBoard.modify_timeEx = CMethod.GetDateTimeNow();
            modelBoard.board_name = txtContent.Text;
            // A new board with an empty name returns and leaves the window open. An existing board
            // may still be saved with an empty name.
            if (string.IsNullOrWhiteSpace(modelBoard.board_name) && string.IsNullOrWhiteSpace(modelBoard.board_id))
            {
                return;
            }

            //判断规则筛选是否改动 非新建
            List<string> listTag = uArrayTag.Where(item => item.IsChecked).Select(item => string.Format("{0}", item.Tag)).ToList();

            // View-all replaces any chip selection with the single allTag entry.
            if (mychkViewAllTodo.IsChecked)
            {
                if (listTag == null) listTag = new List<string>();
                listTag.Clear();
                listTag.Add(CState.allTag);
            }
            bool isChangedRule = false;
            // The rule counts as unchanged when the intersection and both lists have the same
            // size. For example, saved [a,b] and new [b,a] give 2, 2, 2, so it is unchanged. New
            // [a] is changed. Because Intersect is distinct, saved [a,a] against new [a,a] gives 1
            // against 2, so it counts as changed.
            var ns = listTag.Intersect(modelBoard.board_filter_rule_TagList.contain_tag);
            if (ns.Count() == modelBoard.board_filter_rule_TagList.contain_tag.Count && modelBoard.board_filter_rule_TagList.contain_tag.Count == listTag.Count)
            {

            }
            else
            {
                isChangedRule = true;
            }

            //看板包含待完成todo
            List<string> contain_list = new List<string>() { "1" };
            // "1" is always included; "2" is added when done items should also show.
            if (mychkBoardViewDone.IsChecked)
            {
                contain_list.Add("2");
            }
            // The contain_list comparison runs only when the tags match. Either difference alone
            // is enough to force a refresh later. A saved rule without a contain_list counts as
            // changed.
            if (isChangedRule == false)
            {
                List<string> savedList = modelBoard.board_filter_rule_TagList.contain_list;
                if (savedList != null && contain_list.Intersect(savedList).Count() == savedList.Count && savedList.Count == contain_list.Count)
                {

                }
                else
                {
                    isChangedRule = true;
                }
            }

            // Replaces the rule object only after both comparisons have read the old one.
            modelBoard.board_filter_rule_TagList = new Cboard_filter_rule(listTag,contain_list);




            
            #region 配置

            // The checked box's index becomes WinMode; if no box is checked, WinMode keeps its
            // previous value.
            myCheckBox[] mCArr = new myCheckBox[] { mychkEmbed, mychkNormal, mychkTopMost };

            for (int i = 0; i < mCArr.Length; i++)
            {
                if(mCArr[i].IsChecked)mSet.WinMode = i;
            }


            mSet.Opacity = 1 - sliderBkgOpacity.Value;
            mSet.BkgColor = ((SolidColorBrush)RectBkgColor.Fill).Color;

            // The casts truncate, so a slider at 14.7 stores 14.
            mSet.FontSize = (int)sliderFontSize.Value;
            mSet.FontInterval = (int)sliderFontMargin.Value;
            DataRowView dr = cbbFont.SelectedItem as DataRowView;
            // Font changes only when a row is selected; otherwise the loaded value stays.
            if (dr != null) mSet.Font = string.Format("{0}", dr["path"]);
            mSet.FontColor = ((SolidColorBrush)RectFontColor.Fill).Color;

            mSet.Sorption = mychkSorption.IsChecked;
            mSet.Hide = mychkBoardHide.IsChecked;
            #endregion

            CDBV3 cdb = new CDBV3();

            #region 新建看板
            // New board: gets a generated id with the "pc_board_" prefix and a create time equal
            // to the modify time, is sent as Create, stored locally, and added to
            // listBingObsBoard.
            if(string.IsNullOrWhiteSpace(modelBoard.board_id))
            {
                modelBoard.state = (int)EMarkdownState.Normal;
                modelBoard.create_timeEx = modelBoard.modify_timeEx;


                modelBoard.board_id = CMethod.GetTimestampNewGuid("pc_board_");

                new CDBNetV3().UpdateBoard(new ModelBoardObj()
                {
                    item = modelBoard,
                    status = EUpdateStatus.Create
                });

                cdb.CreateBoard(modelBoard);

                CState.fStart.listBingObsBoard.Add(modelBoard.board_id, modelBoard);
            }
            else
            {
                // Existing board: only a board present in listBingObsBoard is updated. Its cached
                // object gets the new name and board_filter_rule and is written locally, while
                // modelBoard is sent as Modify. The settings below are saved either way.
                if (CState.fStart.listBingObsBoard.ContainsKey(modelBoard.board_id))
                {
                    ModelBoard oMb = CState.fStart.listBingObsBoard[modelBoard.board_id];
                    oMb.board_name = modelBoard.board_name;
                    oMb.board_filter_rule = modelBoard.board_filter_rule;
                    new CDBNetV3().UpdateBoard(new ModelBoardObj()
                    {
                        item = modelBoard,
                        status = EUpdateStatus.Modify
                    });

                    cdb.ModifyBoard(oMb);
                }
            }
            #endregion

            #region todo 创建
            // Must follow the create branch so a new board's generated id is used as the settings
            // key.
            mSet.board_id = modelBoard.board_id;

            Dictionary<string, ModelBoardSetting> dic;
            // The stored settings read from the database, not the in-memory dicBoardSetting,
            // decide whether the settings record is created or modified.
            cdb.GetAllBoardSetting(out dic);
            if(!CState.fStart.dicBoardSetting.ContainsKey(modelBoard.board_id))
            {
                CState.fStart.dicBoardSetting.Add(modelBoard.board_id, mSet);
            }
            else
            {
                CState.fStart.dicBoardSetting[modelBoard.board_id] = mSet;
            }

            if(dic.ContainsKey(modelBoard.board_id))
            {
                cdb.ModifyBoardSet(mSet);
            }
            else
            {
                cdb.CreateBoardSet(mSet);
            }

            // With no window yet, a WinMain is created, registered and shown, hidden first when
            // Hide is set. An existing window refreshes its items only when the rule changed, and
            // is always restyled from the saved settings.
            if (!CState.fStart.dicTodo.ContainsKey(modelBoard.board_id))
            {
                //创建todo窗口并且立即显示
                WinMain todo = new WinMain(modelBoard.board_id,true);
                CState.fStart.dicTodo.Add(modelBoard.board_id, todo);
                if (mSet.Hide)
                {
                    todo.Visibility = Visibility.Hidden;
                }
                todo.Show();
            }
            else
            {
                if (isChangedRule)CState.fStart.dicTodo[modelBoard.board_id].RefreshTodo(1);
                CState.fStart.dicTodo[modelBoard.board_id].SetWinStyle(
                    CState.fStart.dicBoardSetting[modelBoard.board_id]);
            }

            // Runs after dicBoardSetting has been updated, so the shared hide state reflects this
            // board's new Hide value.
            CState.fStart.UpdateBoardHideValue();

            // The board list window is refreshed only if one is open.
            if (CState.fStart.wBoardList != null) CState.fStart.wBoardList.RefreshBinding();
            #endregion

            this.Close();

        }
        #endregion

        #region 控件事件
        /// <summary>
        /// Each click toggles its box by hand. The window-mode boxes act as one choice: clicking
        /// the checked one does nothing, and clicking another checks it and clears the other two.
        /// </summary>
        private void myChkClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            #region 窗体模式
            myCheckBox[] mCArr = new myCheckBox[] { mychkEmbed, mychkNormal, mychkTopMost };

            myCheckBox m = sender as myCheckBox;
            if (mCArr.Contains(m))
            {
                if (!m.IsChecked)
                {

                    m.IsChecked = true;
                    foreach (var item in mCArr)
                    {
                        if (m != item) item.IsChecked = false;
                    }
                    if (m == mychkEmbed)
                    {

                    }
                    else if (m == mychkNormal)
                    {

                    }
                    else if (m == mychkTopMost)
                    {

                    }
                }
            }
            else if(mychkViewAllTodo == m)
            {
                mychkViewAllTodo.IsChecked = !mychkViewAllTodo.IsChecked;
                SetAllTodoTagChange(mychkViewAllTodo.IsChecked);
            }
            else if (mychkSorption == m)
            {
                mychkSorption.IsChecked = !mychkSorption.IsChecked;
            }
            else if (mychkBoardHide == m)
            {
                mychkBoardHide.IsChecked = !mychkBoardHide.IsChecked;
            }
            else if (m == mychkBoardViewDone)
            {
                mychkBoardViewDone.IsChecked = !mychkBoardViewDone.IsChecked;
            }
            #endregion
        }

        /// <summary>
        /// 设置查看规则为Todo所有？
        /// </summary>
        /// <param name="isAll"></param>
        private void SetAllTodoTagChange(bool isAll = true)
        {
            // True clears every chip; false leaves the chips as they are.
            if(isAll)
            {
                foreach (var item in uArrayTag)
                {
                    item.IsChecked = false;
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// A font pick is applied to the shared CState.fontFamily as soon as the selection changes,
        /// not only on Confirm. Any exception, such as a null SelectedValue, is ignored.
        /// </summary>
        private void cbbsChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = sender as ComboBox;
            if (cbb != null)
            {
                if (cbb == cbbFont)
                {
                    try
                    {
                        CState.fontFamily = new FontFamily(cbbFont.SelectedValue.ToString());
                    }
                    catch (Exception e1)
                    {
                    }
                }
            }
        }

        private void Canvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The Windows Forms dialog returns a System.Drawing.Color, which is copied channel by
            // channel, alpha included, into a WPF Color.
            System.Windows.Forms.ColorDialog cDg = new System.Windows.Forms.ColorDialog();
            System.Windows.Forms.DialogResult res = cDg.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(cDg.Color.A, cDg.Color.R,
                    cDg.Color.G, cDg.Color.B));
                // The clicked canvas decides which swatch changes; Confirm reads each swatch's
                // Fill back as a SolidColorBrush.
                if (sender == cvBkgColor)
                {
                    this.RectBkgColor.Fill = brush;
                }
                else if (sender == cvFontColor)
                {
                    RectFontColor.Fill = brush;
                }
            }
        }

        private void sliders_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider s = sender as Slider;
            try
            {
                if (sender == sliderBkgOpacity)
                {
                    // Opacity slider value 0.2 shows as "20%".
                    tbBkgOpacityValue.Text = string.Format("{0}%", Math.Round(s.Value * 100));
                }
                else if (sender == sliderFontMargin)
                {
                    // Rounded for display only, so 12.6 shows "13".
                    tbFontMarginValue.Text = Math.Round(s.Value, 0).ToString("");
                }
                else if (sender == sliderFontSize)
                {
                    tbFontSizeValue.Text = Math.Round(s.Value, 0).ToString("");
                }
            }
            catch (Exception e1)
            {

            }
        }
        #endregion
    }
}
