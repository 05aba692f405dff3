/*
 * Shows one board's tasks in a desktop window whose place and size live in the ini section
 * Board_<id>. RefreshTodo rebuilds the list from CState.fStart.listBingObsList through the board's
 * filter rule. Edits end in txtTodo_LostFocus or the double click, which write the task to the
 * local store through db and queue it to dbNet. A new task lives only in the shown collection and
 * in newItem until its first focus loss saves it. Header drags save the position and can dock the
 * window through frmSorption.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using LorroRix.EnumClass;
using LorroRix.Model;
using LorroRix.ViewCtrl;

namespace LorroRix.View
{
    /// <summary>
    /// A board on the desktop. Page 1 shows the tasks that the board's rule chooses, in the
    /// board's order; page 2 the done ones, latest first. A click on the blank area adds a task, a
    /// click on a task edits it, a double click completes it (page 2: restores it).
    /// </summary>
    public partial class WinMain : Window
    {
        private readonly string board_id;
        /// <summary>
        /// 1 the open tasks, 2 the done ones; read by RefreshMask, the double click and the refresh
        /// of every board.
        /// </summary>
        internal int page = 1;
        private ModelBoardSetting setting;
        /// <summary>
        /// Made on the first dock and reused after.
        /// </summary>
        private frmSorption sorption;
        private readonly CDBV3 db = new CDBV3();
        /// <summary>
        /// A task added on this board and not saved yet.
        /// </summary>
        private ModelList newItem;

        /// <summary>
        /// isActivate brings the window to the front when it shows; the boards opened at start
        /// do not take the focus.
        /// </summary>
        public WinMain(string board_id, bool isActivate)
        {
            InitializeComponent();
            this.board_id = board_id;
            ShowActivated = isActivate;
            string section = "Board_" + board_id;
            // A board with no saved place is offset 30 px for each board already in dicTodo; with
            // two it opens at 160,160.
            Left = CState.ini.IniReadInt(section, CString.iniLeft, 100 + 30 * CState.fStart.dicTodo.Count);
            Top = CState.ini.IniReadInt(section, CString.iniTop, 100 + 30 * CState.fStart.dicTodo.Count);
            Width = CState.ini.IniReadInt(section, CString.iniWidth, 300);
            Height = CState.ini.IniReadInt(section, CString.iniHeight, 400);
            RefreshTodo(1);
        }

        /// <summary>
        /// Looked up on each use, so it follows the board object currently held under board_id.
        /// </summary>
        private ModelBoard Board
        {
            get { return CState.fStart.listBingObsBoard[board_id]; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ModelBoardSetting s;
            // A board with no saved style takes the default one.
            SetWinStyle(CState.fStart.dicBoardSetting.TryGetValue(board_id, out s) ? s : CState.fStart.GetDefaultModelBoardSetting());
            CMethodWin.AutoFitScreen(this);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SavePosition();
        }

        /// <summary>
        /// The board's name, layer, background, font and visibility.
        /// </summary>
        public void SetWinStyle(ModelBoardSetting s)
        {
            setting = s;
            tbTab1.Text = Board.board_name;
            // Opacity 0 still gives alpha byte 2 (0.01 × 255 = 2.55, truncated), so the background
            // never turns fully clear; Opacity 1 gives 255.
            bdBkg.Background = new SolidColorBrush(Color.FromArgb((byte)(Math.Max(0.01, s.Opacity) * 255), s.BkgColor.R, s.BkgColor.G, s.BkgColor.B));
            Foreground = new SolidColorBrush(s.FontColor);
            if (!string.IsNullOrWhiteSpace(s.Font))
                FontFamily = new FontFamily(s.Font);
            if (s.FontSize > 0)
                FontSize = s.FontSize;
            // FontInterval goes above and below each item; 4 gives 4 px on each side.
            Resources["itemPadding"] = new Thickness(0, s.FontInterval, 0, s.FontInterval);
            Visibility = s.Hide ? Visibility.Hidden : Visibility.Visible;
            // Without a window handle the layer is not set; when called from Window_Loaded the
            // handle already exists.
            if (new WindowInteropHelper(this).Handle != IntPtr.Zero)
                CMethodWin.SetFormStyle(this, (ETypeLayer)s.WinMode);
        }

        /// <summary>
        /// Shows page 1 or 2 anew from the loaded tasks.
        /// </summary>
        public void RefreshTodo(int page)
        {
            this.page = page;
            // Replacing the collection below discards an unsaved new task, so its reference goes
            // too.
            newItem = null;
            ModelBoard board = Board;
            tbTab1.Text = board.board_name;
            tbTab1.Opacity = page == 1 ? 1 : 0.5;
            tbTab2.Opacity = gridTab2.Opacity = page == 2 ? 1 : 0.5;
            Cboard_filter_rule rule = board.board_filter_rule_TagList;
            var tasks = CState.fStart.listBingObsList.Values.Where(rule.IsMatch);
            List<ModelList> shown;
            if (page == 1)
            {
                List<string> order = board.list_sort_resultEx;
                // Page 1 shows open tasks, and done ones too when the rule's contain_list holds
                // "2". Tasks follow their index in the board's order, and those missing from it go
                // last by creation time: with order [b, a] and tasks a, b, c the list reads b, a,
                // c.
                shown = tasks.Where(m => m.state == (int)EContentState.Todo || (m.state == (int)EContentState.Done && rule.contain_list != null && rule.contain_list.Contains("2")))
                    .OrderBy(m => order.Contains(m.list_id) ? order.IndexOf(m.list_id) : int.MaxValue).ThenBy(m => m.create_timeEx).ToList();
                foreach (ModelList m in shown)
                    m.isTimeVisible = false;
            }
            else
            {
                shown = tasks.Where(m => m.state == (int)EContentState.Done).OrderByDescending(m => m.done_timeEx).ToList();
                // A time heading shows on the first task and wherever client_update_timeStr
                // differs from the task above, so a run of equal values shares one heading.
                for (int i = 0; i < shown.Count; i++)
                    shown[i].isTimeVisible = i == 0 || shown[i].client_update_timeStr != shown[i - 1].client_update_timeStr;
            }
            // A fresh ObservableCollection, which AddItem and the focus handler cast to and change
            // in place.
            listTodo.ItemsSource = new ObservableCollection<ModelList>(shown);
            RefreshMask();
        }

        /// <summary>
        /// The help of the page shown, until it is dismissed.
        /// </summary>
        public void RefreshMask()
        {
            uMask.MaskType = page;
            // Each page has its own dismissal key, iniMask1 or iniMask2; 0 or missing shows the
            // help.
            uMask.IsView = CState.ini.IniReadInt(CString.iniSection, page == 1 ? CString.iniMask1 : CString.iniMask2, 0) == 0;
        }

        private void SavePosition()
        {
            string section = "Board_" + board_id;
            CState.ini.IniWriteInt(section, CString.iniLeft, (int)Left);
            CState.ini.IniWriteInt(section, CString.iniTop, (int)Top);
            CState.ini.IniWriteInt(section, CString.iniWidth, (int)Width);
            CState.ini.IniWriteInt(section, CString.iniHeight, (int)Height);
        }

        private void gridHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove returns when the button is released, so the position saved below is
                // where the drag ended. It throws when the button is not down, and then nothing is
                // saved.
                DragMove();
            }
            catch (InvalidOperationException)
            {
                return;
            }
            SavePosition();
            if (setting != null && setting.Sorption)
                Snap();
        }

        /// <summary>
        /// A board dropped at the left, top or right edge of its screen docks there as a bar.
        /// </summary>
        private void Snap()
        {
            // The working area of the screen under the cursor, without the taskbar.
            var wa = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position).WorkingArea;
            // Left is tested first, then top, then right: a window past both the left and top
            // edges docks left, and one at the bottom or inside gets -1 and stays free.
            int edge = Left <= wa.Left ? 0 : Top <= wa.Top ? 1 : Left + Width >= wa.Right ? 2 : -1;
            if (edge < 0)
                return;
            if (sorption == null)
                sorption = new frmSorption(this);
            sorption.SetLocal(edge, Left, Top);
        }

        private void tab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // A task being typed is saved before the page is shown anew.
            if (Keyboard.FocusedElement is TextBox && IsKeyboardFocusWithin)
                Keyboard.ClearFocus();
            RefreshTodo(sender == tbTab1 ? 1 : 2);
        }

        private void gridContent_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Presses on an item are left to the item's own handlers.
            if (ItemsControl.ContainerFromElement(listTodo, e.OriginalSource as DependencyObject) != null)
                return;
            // A click on the blank area ends an edit, or else adds a task.
            if (Keyboard.FocusedElement is TextBox && IsKeyboardFocusWithin)
                Keyboard.ClearFocus();
            else if (page == 1)
                AddItem();
        }

        /// <summary>
        /// A click on the help mask adds nothing.
        /// </summary>
        private void uMask_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void AddItem()
        {
            DateTime now = CMethod.GetDateTimeNow();
            Cboard_filter_rule rule = Board.board_filter_rule_TagList;
            // The new task takes the tags the board's rule contains, less allTag and noTag, and
            // stays unsaved until focus leaves it.
            newItem = new ModelList()
            {
                uid = CState.userShare.myUid,
                list_id = CMethod.GetTimestampNewGuid("pc_list_"),
                content = "",
                state = (int)EContentState.Todo,
                create_timeEx = now,
                modify_timeEx = now,
                tag_list = rule.contain_tag.Where(t => t != CState.allTag && t != CState.noTag).ToList(),
            };
            ((ObservableCollection<ModelList>)listTodo.ItemsSource).Add(newItem);
            // Layout runs now so the new item has a container; without it ContainerFromItem gives
            // null and no text box gets focus.
            listTodo.UpdateLayout();
            TextBox tb = FindTextBox(listTodo.ItemContainerGenerator.ContainerFromItem(newItem) as DependencyObject);
            if (tb != null)
            {
                // Activate first, since a board opened at start does not hold the focus.
                Activate();
                tb.Focus();
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first TextBox; null when there is none.
        /// </summary>
        private static TextBox FindTextBox(DependencyObject parent)
        {
            if (parent == null || parent is TextBox)
                return parent as TextBox;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                TextBox tb = FindTextBox(VisualTreeHelper.GetChild(parent, i));
                if (tb != null)
                    return tb;
            }
            return null;
        }

        private void txtTodo_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // The text at focus, compared on focus loss to tell whether anything changed.
            tb.Tag = tb.Text;
        }

        /// <summary>
        /// Saves the edit: a new task is created (an empty one is dropped), a changed one saved;
        /// each is queued to the service.
        /// </summary>
        private void txtTodo_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            ModelList m = tb.DataContext as ModelList;
            if (m == null)
                return;
            DateTime now = CMethod.GetDateTimeNow();
            // For a new task, whitespace only removes it from the list unsaved. Otherwise it is
            // stored, put in listBingObsList and queued as Create. Its id is then appended to the
            // board's order, which is saved and queued as Modify, so the task keeps its place at
            // the end.
            if (m == newItem)
            {
                newItem = null;
                if (string.IsNullOrWhiteSpace(tb.Text))
                {
                    ((ObservableCollection<ModelList>)listTodo.ItemsSource).Remove(m);
                    return;
                }
                m.content = tb.Text;
                db.CreateList(m);
                CState.fStart.listBingObsList[m.list_id] = m;
                CState.fStart.dbNet.UpdateList(new ModelListObj() { item = m, status = EUpdateStatus.Create });

                ModelBoard board = Board;
                List<string> order = board.list_sort_resultEx;
                order.Add(m.list_id);
                // The list is assigned back through the property so the board holds the added id.
                board.list_sort_resultEx = order;
                board.modify_timeEx = now;
                db.ModifyBoard(board);
                CState.fStart.dbNet.UpdateBoard(new ModelBoardObj() { item = board, status = EUpdateStatus.Modify });
            }
            else if (!m.mIsReadOnly && tb.Text != (string)tb.Tag)
            {
                m.content = tb.Text;
                m.modify_timeEx = now;
                db.ModifyList(m);
                CState.fStart.dbNet.UpdateList(new ModelListObj() { item = m, status = EUpdateStatus.Modify });
            }
        }

        private void txtTodo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                // Clearing focus ends the edit and runs txtTodo_LostFocus, which saves it.
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Completes a task, or on the Done page restores it; every board shows the change.
        /// </summary>
        private void txtTodo_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ModelList m = ((TextBox)sender).DataContext as ModelList;
            if (m == null || m == newItem)
                return;
            e.Handled = true;
            DateTime now = CMethod.GetDateTimeNow();
            EUpdateStatus status;
            // Only page 1 completes an open task and only page 2 restores a done one; a done task
            // shown on page 1 through contain_list is left alone.
            if (page == 1 && m.state == (int)EContentState.Todo)
            {
                m.state = (int)EContentState.Done;
                m.modify_timeEx = now;
                m.done_timeEx = now;
                status = EUpdateStatus.Done;
            }
            else if (page == 2 && m.state == (int)EContentState.Done)
            {
                m.state = (int)EContentState.Todo;
                m.modify_timeEx = now;
                m.done_timeEx = null;
                status = EUpdateStatus.Recover;
            }
            else
                return;
            ((TextBox)sender).Tag = ((TextBox)sender).Text;
            // Tag was matched to the text just above, so the focus loss from ClearFocus sees no
            // change and queues no second Modify.
            db.ModifyList(m);
            CState.fStart.dbNet.UpdateList(new ModelListObj() { item = m, status = status });
            Keyboard.ClearFocus();
            // Every board is refreshed, since the same task may show on several boards.
            foreach (WinMain w in CState.fStart.dicTodo.Values)
                w.RefreshTodo(w.page);
        }

        /// <summary>
        /// The menu: boards, plans, settings, sign-in or account, sync, exit.
        /// </summary>
        private void tbMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            ContextMenu menu = new ContextMenu();
            AddMenu(menu, CState.clan.GetLanFromEnum(EMulLanguage.strBoard), 1, () =>
            {
                // One Boards window is kept and brought to the front; it is built anew after being
                // closed, since its Closed handler clears the reference.
                if (CState.fStart.wBoardList == null)
                    CState.fStart.wBoardList = new WinBoardList();
                CState.fStart.wBoardList.Show();
                CState.fStart.wBoardList.Activate();
            });
            AddMenu(menu, CState.clan.GetLanFromEnum(EMulLanguage.strPlan), 2, () =>
            {
                if (CState.fStart.wPlanList == null)
                    CState.fStart.wPlanList = new WinPlanList();
                CState.fStart.wPlanList.Show();
                CState.fStart.wPlanList.Activate();
            });
            AddMenu(menu, CState.clan.GetLanFromEnum(EMulLanguage.tipSetting), 3, CState.fStart.ShowSetting);
            // Reads sign in when no user is signed in and account management otherwise; both open
            // ShowLogin.
            AddMenu(menu, CState.userShare.myUid == CState.UidNull ? CState.clan.GetLanFromEnum(EMulLanguage.tiplogin) : CState.clan.GetLanFromEnum(EMulLanguage.txtAccountMang), -1, CState.fStart.ShowLogin);
            AddMenu(menu, CState.clan.GetLanFromEnum(EMulLanguage.tipRefresh), -1, () => CState.fStart.StartBwData(true, false));
            AddMenu(menu, CState.clan.GetLanFromEnum(EMulLanguage.ExistSoft), -1, () => Application.Current.Shutdown());
            menu.PlacementTarget = tbMenu;
            menu.IsOpen = true;
        }

        private static void AddMenu(ContextMenu menu, string text, int icon, Action click)
        {
            MenuItem item = new MenuItem() { Header = new uNavigationRight() { Text = text, TypeValue = icon } };
            item.Click += (s, e) => click();
            menu.Items.Add(item);
        }
    }
}
