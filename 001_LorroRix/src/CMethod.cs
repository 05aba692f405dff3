using System;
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
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public static string GetCpuID()
        {
            return YInfo.Program.GetCpuID();
        }
    }
}
