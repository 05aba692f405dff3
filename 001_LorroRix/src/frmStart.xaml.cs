using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using LorroRix.Model;

namespace LorroRix
{
    /// <summary>
    /// The program's main window and hub: never shown, it opens the local store, holds the loaded
    /// data and starts everything else.
    /// </summary>
    public partial class frmStart : Window
    {
        internal CDBNetV3 dbNet = new CDBNetV3();
        private CDBV3 db = new CDBV3();

        public Dictionary<string, ModelTag> listBingObsTag;
        public Dictionary<string, ModelBoard> listBingObsBoard;
        public Dictionary<string, ModelPlan> listBingObsPlan;
        public Dictionary<string, ModelBoardSetting> dicBoardSetting;
        public Dictionary<string, ModelList> listBingObsList;
        /// <summary>
        /// The days on which each plan created its task.
        /// </summary>
        public Dictionary<string, List<DateTime>> dicPlanTaskEnd = new Dictionary<string, List<DateTime>>();

        /// <summary>
        /// How often the background sync repeats.
        /// </summary>
        private DispatcherTimer timerSync = new DispatcherTimer() { Interval = TimeSpan.FromMinutes(5) };

        public frmStart()
        {
            InitializeComponent();
            CState.fStart = this;
            CState.clan.WriteIniNew();
            ReadSetting();

            CDB.checkField();
            db.ChangeDataAndCreateTable();
            CDB.GetUserInfoLocal();
            db.CreatePlanTask();
            LoadData();
            timerSync.Tick += (s, e) => StartBwData(false, false);
            StartBwData(false, true);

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

        /// <summary>
        /// The tags, boards, plans, board settings and tasks of the local store.
        /// </summary>
        private void LoadData()
        {
            db.GetAllTag(out listBingObsTag);
            db.GetAllBoard(out listBingObsBoard);
            db.GetAllPlan(out listBingObsPlan);
            db.GetAllBoardSetting(out dicBoardSetting);
            db.GetAllModelList(out listBingObsList);
        }

        /// <summary>
        /// Syncs with the service in the background, then reloads the data. isRepeat keeps the
        /// sync going every few minutes.
        /// </summary>
        public void StartBwData(bool isShowText, bool isRepeat)
        {
            if (isRepeat)
                timerSync.Start();
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) => e.Result = dbNet.SyncData();
            bw.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error == null && (bool)e.Result)
                    LoadData();
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Merges the service's plans with the local ones.
        /// </summary>
        public void CompareData_TPlan()
        {
            dbNet.SyncPlan();
        }

        public void ReLoadPlan()
        {
            db.GetAllPlan(out listBingObsPlan);
        }

        /// <summary>
        /// Signs the user out after asking; the guest's data is shown again.
        /// </summary>
        public bool ExitUser()
        {
            if (MessageBox.Show(CState.clan.GetLanFromEnum(EMulLanguage.tipExitUserContent), CState.clan.GetLanFromEnum(EMulLanguage.tipExitUserTitle), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return false;
            CDBNetV2.LoginOut();
            CState.userShare.Exit();
            CState.userShare.token = "";
            CState.userShare.nickname = "";
            CState.frmViewModelEntity.mVipDays = 0;
            CDB.SetUserInfo(CState.userShare);
            LoadData();
            return true;
        }
    }
}
