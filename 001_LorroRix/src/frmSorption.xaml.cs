/*
 * Shows a small tab docked to the left, top or right edge of the screen under the cursor while the
 * main window passed to the constructor is hidden. SetLocal sizes and places the tab and hides the
 * main window; moving the mouse onto the tab reverses this, showing the main window again and
 * hiding the tab.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Media;
using LorroRix.Helper;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Media;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using static LorroRix.HotKey;
using NPOI.HSSF.Util;

using Microsoft.Win32;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using NPOI.XWPF.UserModel;
using NPOI.OpenXmlFormats.Dml.WordProcessing;
using NPOI.XWPF.Extractor;
using NPOI.OpenXmlFormats.Dml;
using NPOI.XWPF.Model;
using NPOI.OpenXmlFormats.Dml.Diagram;
namespace LorroRix
{
    /// <summary>
    /// frmSorption.xaml 的交互逻辑
    /// </summary>
    public partial class frmSorption : System.Windows.Window
    {
        Window fmain;
        public frmSorption(Window fmain)
        {
            InitializeComponent();
            this.fmain = fmain;
        }
        public void SetLocal(int value, double left, double top)
        {
            // The screen under the mouse cursor is used, so with several monitors the tab docks to
            // the edge of the one the cursor is on.
            Screen s = Screen.FromPoint(new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y));
            // 0 docks left, 1 top, 2 right; any other value changes nothing. The side edges keep
            // the top passed in, the top edge keeps the left passed in.
            switch (value)
            {
                case 0:
                    // Only the grid matching the docked edge is visible; the other two are hidden.
                    Width = 24;
                    Height = 120;
                    gridLeft.Visibility = Visibility.Visible;
                    gridTop.Visibility = Visibility.Hidden;
                    gridRight.Visibility = Visibility.Hidden;
                    Left = s.WorkingArea.Left;
                    Top = top;
                    Visibility = Visibility.Visible;
                    fmain.Visibility = Visibility.Hidden;

                    break;
                case 1:
                    Width = 120;
                    Height = 24;
                    gridLeft.Visibility = Visibility.Hidden;
                    gridTop.Visibility = Visibility.Visible;
                    gridRight.Visibility = Visibility.Hidden;
                    Left = left;
                    Top = s.WorkingArea.Top;
                    Visibility = Visibility.Visible;
                    fmain.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    Width = 24;
                    Height = 120;
                    gridLeft.Visibility = Visibility.Hidden;
                    gridTop.Visibility = Visibility.Hidden;
                    gridRight.Visibility = Visibility.Visible;
                    // Width is set first because this position uses it: a working area ending at
                    // 1920 puts Left at 1896.
                    Left = s.WorkingArea.Right - Width;
                    Top = top;
                    Visibility = Visibility.Visible;
                    fmain.Visibility = Visibility.Hidden;
                    break;
            }

        }
        public void SetVisible(Visibility v)
        {
            Visibility = v;
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Window_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The main window is shown before the tab is hidden, so one of them is always visible.
            fmain.Visibility = Visibility.Visible;
            Visibility = Visibility.Hidden;
        }
    }
}
