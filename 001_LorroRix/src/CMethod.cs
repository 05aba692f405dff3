using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LorroRix.Helper;
using Keys = System.Windows.Forms.Keys;

namespace LorroRix
{
    /// <summary>
    /// Shared helpers. What the installer's helper already has (YInfo) is called there.
    /// </summary>
    class CMethod
    {
        /// <summary>
        /// The app's folder under the user's documents, created when missing; the current folder
        /// when CState.isTest, as CDB.PathDB does.
        /// </summary>
        public static string GetDocumentPath()
        {
            if (CState.isTest)
                return Environment.CurrentDirectory;
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LorroRix");
            Directory.CreateDirectory(path);
            return path;
        }

        public static DateTime GetDateTimeNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text; null counts as empty.
        /// </summary>
        public static string GetMD5(string str)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? ""))).Replace("-", "").ToLower();
        }

        /// <summary>
        /// Lower-case hex MD5 of a file's bytes, or an empty string when it cannot be read.
        /// </summary>
        public static string GetMD5HashFormFile(string path)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                using (FileStream fs = File.OpenRead(path))
                    return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// The modifier keys of a hotkey and their flags.
        /// </summary>
        public static Dictionary<Key, HotKey.KeyFlags> DicSysKey
        {
            get
            {
                return new Dictionary<Key, HotKey.KeyFlags>()
                {
                    { Key.LeftCtrl, HotKey.KeyFlags.Ctrl }, { Key.RightCtrl, HotKey.KeyFlags.Ctrl },
                    { Key.LeftAlt, HotKey.KeyFlags.Alt }, { Key.RightAlt, HotKey.KeyFlags.Alt },
                    { Key.LeftShift, HotKey.KeyFlags.Shift }, { Key.RightShift, HotKey.KeyFlags.Shift },
                    { Key.LWin, HotKey.KeyFlags.Win }, { Key.RWin, HotKey.KeyFlags.Win },
                };
            }
        }

        /// <summary>
        /// A hotkey as text, e.g. Ctrl+Alt+Q; an empty one gives an empty text.
        /// </summary>
        public static string GetHotKeyText(List<HotKey.KeyFlags> listKeySys, List<Keys> listKeyUser)
        {
            return string.Join("+", listKeySys.Distinct().Select(k => k.ToString()).Concat(listKeyUser.Select(k => k.ToString())));
        }

        /// <summary>
        /// Whether the keys differ from the hotkey in use.
        /// </summary>
        public static bool JudgeHotKeyChange(List<HotKey.KeyFlags> listKeySys, List<Keys> listKeyUser)
        {
            return !(listKeySys.Distinct().OrderBy(k => k).SequenceEqual(CState.listKeySys.Distinct().OrderBy(k => k)) && listKeyUser.SequenceEqual(CState.listKeyUser));
        }

        /// <summary>
        /// The hint shown in an empty box: its text in grey.
        /// </summary>
        public static VisualBrush GetHintBrush(Control box, string hint)
        {
            TextBlock tb = new TextBlock() { Text = hint, Foreground = Brushes.Gray, FontSize = box.FontSize };
            return new VisualBrush(tb) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
        }

        /// <summary>
        /// Reports a use of the program (e.g. a sign-in choice) to the report service, as YInfo
        /// reports an install, on a worker thread.
        /// </summary>
        public static void GetReportInfo(string event_type, string event_name, string event_result)
        {
            new Thread(() =>
            {
                List<string> macs = GetMacByIPConfig();
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("uid", CState.userShare.myUid.ToString());
                dicPara.Add("event_type", event_type);
                dicPara.Add("event_name", event_name);
                dicPara.Add("event_result", event_result);
                dicPara.Add("device_id1", macs.Count > 0 ? macs[0] : "");
                dicPara.Add("device_id2", GetCpuID().Trim());
                dicPara.Add("device_id3", YInfo.Program.GetDiskID().Trim());
                dicPara.Add("client_version", YInfo.CMethod.versionAndType);
                dicPara.Add("os_version", Environment.OSVersion.ToString());
                string address = CState.ini.IniReadValue(CString.iniSection, "UrlReport", "https://reports.example/report/commonreport");
                MyHttpHelper.HttpPostJsonAndHeader(address, YInfo.Program.GetJsonParams(dicPara), CState.userShare.token);
            }) { IsBackground = true }.Start();
        }

        public static string GetCpuID()
        {
            return YInfo.Program.GetCpuID();
        }

        public static List<string> GetMacByIPConfig()
        {
            return YInfo.Program.GetMacByIPConfig();
        }

        public static long GetTimeStamp(DateTime dt)
        {
            return YInfo.CMethod.GetTimeStamp(dt);
        }

        public static string EncodeStr(string para)
        {
            return YInfo.CMethod.EncodeStr(para);
        }

        /// <summary>
        /// A new id: the prefix, the timestamp and a GUID, e.g. pc_list_1700000000 followed by 32
        /// hex digits.
        /// </summary>
        public static string GetTimestampNewGuid(string prefix)
        {
            return prefix + GetTimeStamp(DateTime.Now) + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// A list of ids as the JSON text that the store keeps.
        /// </summary>
        public static string SerializeJson(List<string> list)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(list ?? new List<string>());
        }

        /// <summary>
        /// The JSON text of a list of ids; empty or broken text gives an empty list.
        /// </summary>
        public static List<string> DeserializeJson(string json)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(json) ?? new List<string>();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }
    }
}
