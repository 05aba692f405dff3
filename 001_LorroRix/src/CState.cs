using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LorroRix.Base;
using LorroRix.Model;

namespace LorroRix
{
    /// <summary>
    /// The program's shared state. It holds no field of a WPF value type and makes no WPF object
    /// in an initialiser: frmStart sets the WPF-typed state at start, and the paddings are
    /// properties, so the class also loads where WPF does not.
    /// </summary>
    static class CState
    {
        public static bool isTest = false;
        public static bool isDebug = false;

        /// <summary>
        /// Set by frmStart when it starts: the hub that holds the loaded data and the windows.
        /// </summary>
        public static frmStart fStart;

        public static CLanguage clan = new CLanguage();
        public static CIni ini = new CIni("Set.ini");
        public static CFormSetting cSetting = new CFormSetting();
        /// <summary>
        /// The fixed texts.
        /// </summary>
        public static CString cTipTxt = new CString();

        /// <summary>
        /// The signed-in user; uid UidNull is the guest.
        /// </summary>
        public static UserOpenShare userShare = new UserOpenShare(false);
        /// <summary>
        /// The provider account being bound to the signed-in user.
        /// </summary>
        public static UserOpenShare userShareForBinding = new UserOpenShare(false);
        /// <summary>
        /// Whether the program starts with Windows.
        /// </summary>
        public static bool is_start_up = false;

        /// <summary>
        /// The global hotkey: its modifiers and its key, set at start by frmStart.
        /// </summary>
        public static List<HotKey.KeyFlags> listKeySys;
        public static List<System.Windows.Forms.Keys> listKeyUser;
        public static long UidNull = 0;
        public static string RealIp = "";

        /// <summary>
        /// Whether the service is to be used: a user is signed in.
        /// </summary>
        public static bool isValid()
        {
            return userShare.myUid != UidNull;
        }

        /// <summary>
        /// A debugger is attached, so store errors are shown.
        /// </summary>
        public static bool IsAttached
        {
            get { return System.Diagnostics.Debugger.IsAttached; }
        }

        /// <summary>
        /// What the settings and recharge windows bind to.
        /// </summary>
        public static FrmViewModel frmViewModelEntity = new FrmViewModel();

        /// <summary>
        /// A time that was never set.
        /// </summary>
        public static DateTime dateNull = DateTime.MinValue;
        /// <summary>
        /// The 1970 placeholder stored for a missing time.
        /// </summary>
        public static DateTime dateNullDefault = new DateTime(1970, 1, 1, 8, 0, 1);

        /// <summary>
        /// Sunday first, as DayOfWeek counts.
        /// </summary>
        public static string[] weekdaysZh = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
        public static string[] weekdaysEn = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

        /// <summary>
        /// The tag ids of a board rule that stand for "every tag" and "no tag".
        /// </summary>
        public static string allTag = "all";
        public static string noTag = "notag";

        /// <summary>
        /// A board rule's default list states: pending items ("1") only.
        /// </summary>
        public static List<string> contain_listDefault
        {
            get { return new List<string>() { "1" }; }
        }

        /// <summary>
        /// The task text's look, read from the settings at start by frmStart.
        /// </summary>
        public static FontFamily fontFamily;
        public static Brush fontColor;
        public static double fontSize = 20;
        /// <summary>
        /// The spacing setting, 1 to 5.
        /// </summary>
        public static int fontMargin = 1;

        public static Thickness fontPadding
        {
            get { return new Thickness(16, 5 + 2 * fontMargin, 0, 5 + 2 * fontMargin); }
        }

        public static Thickness EclipsePadding
        {
            get { return new Thickness(0, 2 * (fontMargin - 1), 0, 0); }
        }

        public static Brush CvtBmpToBsh(System.Drawing.Bitmap bitmap)
        {
            return myCheckBox.CvtBmpToBsh(bitmap);
        }

        /// <summary>
        /// A stored colour text such as "#FF000000"; text that is no colour gives black.
        /// </summary>
        public static Color CvtStr2Color(string str)
        {
            try
            {
                return (Color)ColorConverter.ConvertFromString(str);
            }
            catch (Exception)
            {
                return Colors.Black;
            }
        }
    }

    class FrmViewModel : NotificationObject
    {
        private int _mVipDays;
        public int mVipDays
        {
            get { return _mVipDays; }
            set
            {
                _mVipDays = value;
                RaisePropertyChanged("mVipDays");
            }
        }

        private string _mTxtRechargeAmountInfo;
        public string mTxtRechargeAmountInfo
        {
            get { return _mTxtRechargeAmountInfo; }
            set
            {
                _mTxtRechargeAmountInfo = value;
                RaisePropertyChanged("mTxtRechargeAmountInfo");
            }
        }

        private string _mRechargeTip;
        public string mRechargeTip
        {
            get { return _mRechargeTip; }
            set
            {
                _mRechargeTip = value;
                RaisePropertyChanged("mRechargeTip");
            }
        }
    }
}
