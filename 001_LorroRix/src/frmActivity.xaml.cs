/*
 * Shows a fixed activity window. The constructor paints its close button and code image from
 * embedded bitmaps, takes the title from CLanguage.GetLanFromEnum and shows the user's UID. Two
 * mouse handlers copy that UID or close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Windows.Media.Effects;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Timers;

namespace LorroRix
{
    /// <summary>
    /// frmActivity.xaml 的交互逻辑
    /// </summary>
    public partial class frmActivity : Window
    {
        public frmActivity()
        {
            InitializeComponent();
            CloseGrid.Background = CState.CvtBmpToBsh(Properties.Resources.NClose_Setting);
            gridCode.Background = CState.CvtBmpToBsh(Properties.Resources.barcode);
            tbTitle.Text = CState.clan.GetLanFromEnum(EMulLanguage.tipActivityTitle);
            tbCopy.Text = "UID: " + CState.userShare.myUid;
        }

        private void tbCopy_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Copies the bare number without the "UID: " prefix that tbCopy shows. Any
                // clipboard exception is swallowed, so a failed copy does nothing.
                System.Windows.Clipboard.SetText(CState.userShare.myUid.ToString());
            }
            catch (Exception) { }

        }

        private void CloseGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

      
    }
}
