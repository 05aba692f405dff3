using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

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
