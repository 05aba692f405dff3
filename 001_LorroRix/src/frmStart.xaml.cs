using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace LorroRix
{
    /// <summary>
    /// The program's main window and hub: never shown, it starts everything else.
    /// </summary>
    public partial class frmStart : Window
    {
        public frmStart()
        {
            InitializeComponent();
            CState.clan.WriteIniNew();
            ReadSetting();
            WriteLog.UploadLog();
            WriteLog.DelLog(Path.Combine(CMethod.GetDocumentPath(), "Log"), 30);
            WriteLog.DelLog(Path.Combine(CMethod.GetDocumentPath(), "LogOther"), 30);
        }

        /// <summary>
        /// The saved look and snapping, into CState.
        /// </summary>
        private void ReadSetting()
        {
            string font = CState.ini.IniReadValue(CString.iniSection, CString.iniFont);
            CState.fontFamily = new FontFamily(string.IsNullOrWhiteSpace(font) ? "Microsoft YaHei UI" : font);
            CState.fontSize = CState.ini.IniReadInt(CString.iniSection, CString.iniFontSize, 20);
            string color = CState.ini.IniReadValue(CString.iniSection, CString.iniFontColor);
            try
            {
                CState.fontColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            }
            catch (Exception)
            {
                CState.fontColor = Brushes.White;
            }
            CState.fontMargin = CState.ini.IniReadInt(CString.iniSection, CString.iniMargin, 1);
            CState.cSetting.sorption = CState.ini.IniReadInt(CString.iniSection, CString.iniSorption, 0);
        }
    }
}
