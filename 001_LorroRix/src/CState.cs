using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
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

        public static CLanguage clan = new CLanguage();
        public static CIni ini = new CIni("Set.ini");
        public static CFormSetting cSetting = new CFormSetting();

        /// <summary>
        /// The signed-in user; uid UidNull is the guest.
        /// </summary>
        public static UserOpenShare userShare = new UserOpenShare(false);
        public static long UidNull = 0;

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
    }
}
