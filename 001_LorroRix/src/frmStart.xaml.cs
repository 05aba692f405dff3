using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using LorroRix.EnumClass;
using LorroRix.Model;
using LorroRix.View;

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
        /// Each board's window, by board id.
        /// </summary>
        public Dictionary<string, WinMain> dicTodo = new Dictionary<string, WinMain>();
        public WinPlanList wPlanList;
        public WinBoardList wBoardList;
        public frmSetting wSetting;

        /// <summary>
        /// The global hotkey, which shows or hides all boards.
        /// </summary>
        public HotKey hotKey = new HotKey();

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
            new WindowInteropHelper(this).EnsureHandle();
            hotKey.OnHotKey += ShowHideBoards;
            SwitchHotKey(CState.listKeySys, CState.listKeyUser);

            CDB.checkField();
            db.ChangeDataAndCreateTable();
            CDB.GetUserInfoLocal();
            db.CreatePlanTask();
            LoadData();
            RefreshWindows();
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
            CState.fontColor = new SolidColorBrush(CState.CvtStr2Color(CState.ini.IniReadValue(CString.iniSection, CString.iniFontColor)));
            CState.fontMargin = CState.ini.IniReadInt(CString.iniSection, CString.iniMargin, 1);
            CState.cSetting.sorption = CState.ini.IniReadInt(CString.iniSection, CString.iniSorption, 0);
            int flags = CState.ini.IniReadInt(CString.iniSection, CString.iniHotkey1, 0);
            CState.listKeySys = Enum.GetValues(typeof(HotKey.KeyFlags)).Cast<HotKey.KeyFlags>().Where(f => f != HotKey.KeyFlags.None && (flags & (int)f) != 0).ToList();
            int key = CState.ini.IniReadInt(CString.iniSection, CString.iniHotkey2, 0);
            CState.listKeyUser = key == 0 ? new List<System.Windows.Forms.Keys>() : new List<System.Windows.Forms.Keys>() { (System.Windows.Forms.Keys)key };
        }

        /// <summary>
        /// Registers the hotkey, keeps it in CState and saves it.
        /// </summary>
        public void SwitchHotKey(List<HotKey.KeyFlags> listKeySys, List<System.Windows.Forms.Keys> listKeyUser)
        {
            hotKey.UnHotKey();
            hotKey.dicError.Clear();
            CState.listKeySys = new List<HotKey.KeyFlags>(listKeySys);
            CState.listKeyUser = new List<System.Windows.Forms.Keys>(listKeyUser);
            int flags = listKeySys.Aggregate(0, (a, f) => a | (int)f);
            CState.ini.IniWriteInt(CString.iniSection, CString.iniHotkey1, flags);
            CState.ini.IniWriteInt(CString.iniSection, CString.iniHotkey2, listKeyUser.Count > 0 ? (int)listKeyUser[0] : 0);
            if (listKeyUser.Count > 0)
                hotKey.RegisterHotKey(this, (HotKey.KeyFlags)flags, listKeyUser[0]);
        }

        /// <summary>
        /// The hotkey's work: hides every board, or shows them again, but those whose setting
        /// hides them.
        /// </summary>
        private void ShowHideBoards()
        {
            bool anyVisible = dicTodo.Values.Any(w => w.IsVisible);
            foreach (var kv in dicTodo)
            {
                ModelBoardSetting s;
                bool hidden = dicBoardSetting.TryGetValue(kv.Key, out s) && s.Hide;
                kv.Value.Visibility = anyVisible || hidden ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// The layer chosen in settings, for every board and new ones.
        /// </summary>
        public void SetFormStyle(ETypeLayer layer)
        {
            CState.ini.IniWriteInt("Form", "lType", (int)layer);
            ApplyToBoards(s => s.WinMode = (int)layer);
        }

        /// <summary>
        /// The skin chosen in settings, for every board and new ones.
        /// </summary>
        public void SetFormStyle(ETypeForm form)
        {
            CState.ini.IniWriteInt("Form", "fType", (int)form);
            ModelBoardSetting d = GetDefaultModelBoardSetting();
            ApplyToBoards(s =>
            {
                s.Opacity = d.Opacity;
                s.BkgColor = d.BkgColor;
            });
        }

        /// <summary>
        /// The font, size and colour in CState, for every board and new ones.
        /// </summary>
        public void SetFontRefresh()
        {
            CState.ini.IniWriteValue(CString.iniSection, CString.iniFont, CState.fontFamily.Source);
            CState.ini.IniWriteInt(CString.iniSection, CString.iniFontSize, (int)CState.fontSize);
            CState.ini.IniWriteValue(CString.iniSection, CString.iniFontColor, CState.fontColor.ToString());
            ModelBoardSetting d = GetDefaultModelBoardSetting();
            ApplyToBoards(s =>
            {
                s.Font = d.Font;
                s.FontSize = d.FontSize;
                s.FontColor = d.FontColor;
            });
        }

        public void SetMargin(int margin)
        {
            CState.fontMargin = margin;
            CState.ini.IniWriteInt(CString.iniSection, CString.iniMargin, margin);
            ApplyToBoards(s => s.FontInterval = margin);
        }

        /// <summary>
        /// A choice of the settings window applied to every board's look, and kept.
        /// </summary>
        internal void ApplyToBoards(Action<ModelBoardSetting> change)
        {
            foreach (var kv in dicTodo)
            {
                ModelBoardSetting s;
                bool saved = dicBoardSetting.TryGetValue(kv.Key, out s);
                if (!saved)
                {
                    s = GetDefaultModelBoardSetting();
                    s.board_id = kv.Key;
                    dicBoardSetting.Add(kv.Key, s);
                }
                change(s);
                if (saved)
                    db.ModifyBoardSet(s);
                else
                    db.CreateBoardSet(s);
                kv.Value.SetWinStyle(s);
            }
        }

        /// <summary>
        /// The background sync repeats only while a user is signed in.
        /// </summary>
        public void SetStateLoginOrNot(bool isLogin)
        {
            if (isLogin)
                timerSync.Start();
            else
                timerSync.Stop();
        }

        public void SetAutoRun(bool isAutoRun)
        {
            CRegistry.SetAutoRunNew(System.Windows.Forms.Application.ExecutablePath, isAutoRun);
            CState.is_start_up = isAutoRun;
        }

        /// <summary>
        /// After a sign-in: the guest's data handed to the user when isChangeUid, then the sync.
        /// </summary>
        public void StartBwTodo(bool isChangeUid)
        {
            if (isChangeUid)
                db.ChangeUid();
            StartBwData(false, true);
        }

        public void ShowSetting()
        {
            if (wSetting == null)
                wSetting = new frmSetting(this);
            wSetting.Show();
            wSetting.Activate();
        }

        /// <summary>
        /// The sign-in, or the account window when a user is signed in.
        /// </summary>
        public void ShowLogin()
        {
            if (CState.userShare.myUid == CState.UidNull)
            {
                if (new WinLogin().ShowDialog() == true)
                    StartBwTodo(false);
            }
            else
            {
                WinLoginAccountManage account = new WinLoginAccountManage();
                account.IniUI(0);
                account.ShowDialog();
            }
        }

        /// <summary>
        /// The tags and plans in use, the boards, board settings and tasks of the local store.
        /// </summary>
        private void LoadData()
        {
            db.GetAllTag(out listBingObsTag);
            listBingObsTag = listBingObsTag.Where(kv => kv.Value.state == (int)EMarkdownState.Normal).ToDictionary(kv => kv.Key, kv => kv.Value);
            db.GetAllBoard(out listBingObsBoard);
            ReLoadPlan();
            db.GetAllBoardSetting(out dicBoardSetting);
            db.GetAllModelList(out listBingObsList);
        }

        /// <summary>
        /// The board that a first start shows: every pending task.
        /// </summary>
        private void CreateDefaultBoard()
        {
            DateTime now = CMethod.GetDateTimeNow();
            ModelBoard board = new ModelBoard() { uid = CState.userShare.myUid, board_id = CMethod.GetTimestampNewGuid("pc_board_"), board_name = "ToDo", state = (int)EMarkdownState.Normal, create_timeEx = now, modify_timeEx = now };
            board.board_filter_rule_TagList = new Cboard_filter_rule(new List<string>() { CState.allTag }, CState.contain_listDefault);
            db.CreateBoard(board);
            dbNet.UpdateBoard(new ModelBoardObj() { item = board, status = EUpdateStatus.Create });
            listBingObsBoard.Add(board.board_id, board);
        }

        /// <summary>
        /// One window per board in use, each showing the loaded data; the lists refreshed. With
        /// no board in use (a first start, or a sign-out), the default board is made.
        /// </summary>
        private void RefreshWindows()
        {
            if (!listBingObsBoard.Values.Any(b => b.state == (int)EMarkdownState.Normal))
                CreateDefaultBoard();
            foreach (string id in dicTodo.Keys.ToList())
            {
                ModelBoard board;
                if (!listBingObsBoard.TryGetValue(id, out board) || board.state != (int)EMarkdownState.Normal)
                {
                    dicTodo[id].Close();
                    dicTodo.Remove(id);
                }
                else if (!dicTodo[id].IsKeyboardFocusWithin)
                    dicTodo[id].RefreshTodo(dicTodo[id].page);
            }
            foreach (ModelBoard board in listBingObsBoard.Values.Where(b => b.state == (int)EMarkdownState.Normal && !dicTodo.ContainsKey(b.board_id)))
            {
                WinMain todo = new WinMain(board.board_id, false);
                dicTodo.Add(board.board_id, todo);
                todo.Show();
            }
            UpdateBoardHideValue();
            if (wPlanList != null) wPlanList.RefreshBinding();
            if (wBoardList != null) wBoardList.RefreshBinding();
        }

        public void RefreshMask()
        {
            foreach (WinMain todo in dicTodo.Values)
                todo.RefreshMask();
        }

        /// <summary>
        /// Marks the boards whose setting hides them.
        /// </summary>
        public void UpdateBoardHideValue()
        {
            foreach (ModelBoard board in listBingObsBoard.Values)
            {
                ModelBoardSetting s;
                board.isHide = dicBoardSetting.TryGetValue(board.board_id, out s) && s.Hide ? 1 : 0;
            }
        }

        /// <summary>
        /// A new board's look from the saved choices: layer, skin, font, size, colour, spacing and
        /// snapping.
        /// </summary>
        public ModelBoardSetting GetDefaultModelBoardSetting()
        {
            int fType = CState.ini.IniReadInt("Form", "fType", (int)ETypeForm.Note);
            SolidColorBrush fontColor = CState.fontColor as SolidColorBrush;
            return new ModelBoardSetting()
            {
                WinMode = CState.ini.IniReadInt("Form", "lType", (int)ETypeLayer.topmost),
                Opacity = fType == (int)ETypeForm.Transparency ? 0.3 : fType == (int)ETypeForm.Simple ? 0.6 : 1,
                BkgColor = fType == (int)ETypeForm.Note ? Color.FromRgb(255, 236, 140) : Colors.Black,
                Font = CState.fontFamily.Source,
                FontSize = (int)CState.fontSize,
                FontInterval = CState.fontMargin,
                FontColor = fontColor != null ? fontColor.Color : Colors.Black,
                Sorption = CState.cSetting.sorption != 0,
            };
        }

        /// <summary>
        /// Syncs with the service in the background, then shows the data anew; isShowText tells
        /// when it is done (or, to a user without VIP days, to buy the sync), isRepeat keeps the
        /// sync going every few minutes.
        /// </summary>
        public void StartBwData(bool isShowText, bool isRepeat)
        {
            if (isRepeat)
                timerSync.Start();
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) => dbNet.SyncData();
            bw.RunWorkerCompleted += (s, e) =>
            {
                LoadData();
                RefreshWindows();
                if (isShowText)
                    ShowText(CDBNetV3.IsSyncPaid() ? CState.cTipTxt.txtSyncDone : CState.clan.GetLanFromEnum(EMulLanguage.tipBuySync));
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// A message to the user that does not wait for an answer.
        /// </summary>
        public void ShowText(string text)
        {
            new WinMessage(text).Show();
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
            listBingObsPlan = listBingObsPlan.Where(kv => kv.Value.state == (int)EMarkdownState.Normal).ToDictionary(kv => kv.Key, kv => kv.Value);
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
            RefreshWindows();
            return true;
        }
    }
}
