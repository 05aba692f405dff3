/*
 * Lists the boards in Normal state, oldest first, and opens WinBoardSetting for a clicked board or
 * for a new ModelBoard. One instance is kept in CState.fStart.wBoardList, and closing clears it so
 * the next request builds a new window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorroRix.Model;

namespace LorroRix.View
{
    /// <summary>
    /// The boards: a click on a board edits it, a click on the blank area makes a new one.
    /// </summary>
    public partial class WinBoardList : Window
    {
        public WinBoardList()
        {
            InitializeComponent();
            uh.Title = CState.clan.GetLanFromEnum(EMulLanguage.strBoard);
            // The help mask shows while iniMask4 reads 0, which is also the value when the key is
            // missing.
            if (CState.ini.IniReadInt(CString.iniSection, CString.iniMask4, 0) == 0)
                uMask.IsView = true;
            RefreshBinding();
        }

        /// <summary>
        /// The boards in use, in order of creation.
        /// </summary>
        public void RefreshBinding()
        {
            // ToList takes a snapshot, so later changes to the boards appear only after another
            // call.
            listBoard.ItemsSource = CState.fStart.listBingObsBoard.Values.Where(b => b.state == (int)EnumClass.EMarkdownState.Normal).OrderBy(b => b.create_timeEx).ToList();
        }

        private void listBoard_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Null when the click falls outside every item, which makes it a new board.
            ListBoxItem item = ItemsControl.ContainerFromElement(listBoard, e.OriginalSource as DependencyObject) as ListBoxItem;
            new WinBoardSetting(item != null ? (ModelBoard)item.Content : new ModelBoard()).Show();
        }

        private void uHeader_Add(object sender, RoutedEventArgs e)
        {
            new WinBoardSetting(new ModelBoard()).Show();
        }

        private void uHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down; that case is ignored.
                DragMove();
            }
            catch (Exception) { }
        }

        private void uHeader_CloseEx(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            CState.fStart.wBoardList = null;
        }
    }
}
