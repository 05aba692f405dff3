/*
 * Keeps a value named LorroRix in a registry Run subkey, which Windows reads to start programs at
 * logon, so the given file starts with the user. SetAutoRun and GetAutoRun work on the single
 * native Run subkey. GetAutoRun4Type, GetAutoRunNew and SetAutoRunNew also cover the Wow6432Node
 * Run subkey. Failures are logged through WriteLog and turned into a false result instead of being
 * thrown. A stored value counts as a match when its text equals the path, ignoring case.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace LorroRix
{
    class CRegistry
    {
        /// <summary>
        /// Value name shared by every method here, so each Run subkey holds at most one entry for
        /// this program.
        /// </summary>
        private static string name = "LorroRix";
        private static string regKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Turning autorun on writes under HKEY_LOCAL_MACHINE, which usually needs administrator
        /// rights. Turning it off removes the value from HKEY_CURRENT_USER only.
        /// </summary>
        public static bool SetAutoRun(string fileName, bool isAutoRun)
        {
            if (isAutoRun)
            {
                return SetAutoRun(fileName, isAutoRun, Registry.LocalMachine);
            }
            else
            {
                if(GetAutoRun(fileName, Registry.CurrentUser))
                {
                    return SetAutoRun(fileName, isAutoRun, Registry.CurrentUser);
                }
                else
                {
                    return SetAutoRun(fileName, isAutoRun, Registry.CurrentUser);
                }
            }
        }

        /// <summary>
        /// Checks the current user first and falls back to the machine hive, so a match in either
        /// one gives true.
        /// </summary>
        public static bool GetAutoRun(string fileName)
        {
            bool b = GetAutoRun(fileName, Registry.CurrentUser);
            if (!b)
            {
                b = GetAutoRun(fileName, Registry.LocalMachine);
            }
            return b;
        }
        /// <summary>
        /// Fails with a logged exception and returns false when the file does not exist, even when
        /// only removing. A missing Run subkey is created. DeleteValue with false does not throw on
        /// an absent value, so removing twice still returns true.
        /// </summary>
        private static bool SetAutoRun(string fileName, bool isAutoRun, RegistryKey regSystem)
        {
            RegistryKey targetRegeditAR = null; // 表示需要操控某个注册表子项
            try
            {
                if (!File.Exists(fileName))
                    throw new Exception("该文件不存在!");
                targetRegeditAR = regSystem.OpenSubKey(regKey, true);
                if (targetRegeditAR == null)
                    targetRegeditAR = regSystem.CreateSubKey(regKey);
                if (isAutoRun)
                    targetRegeditAR.SetValue(name, fileName);
                else
                    targetRegeditAR.DeleteValue(name, false);
                return true;
            }
            catch (Exception ex)
            {
                WriteLog.Write("SetRegedit", ex);
                return false;
            }
            finally
            {
                // Runs on every path, including after a caught exception, so the opened key is
                // always released.
                if (targetRegeditAR != null)
                    targetRegeditAR.Close();//确保它被关闭
            }
        }

        /// <summary>
        /// Returns false for a missing file, a missing subkey, a missing value or a different path.
        /// Because the compare ignores case, C:\App\x.exe matches c:\app\X.EXE.
        /// </summary>
        private static bool GetAutoRun(string fileName, RegistryKey regSystem)
        {
            RegistryKey targetRegeditAR = null; // 表示需要操控某个注册表子项
            try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }
                targetRegeditAR = regSystem.OpenSubKey(regKey, true);
                if (targetRegeditAR == null)
                    return false;

                object value = targetRegeditAR.GetValue(name);
                if (value != null && String.Equals(value.ToString(), fileName, StringComparison.OrdinalIgnoreCase))
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                WriteLog.Write("GetRegedit", ex);
                return false;
            }
            finally
            {
                if (targetRegeditAR != null)
                    targetRegeditAR.Close();//确保它被关闭
            }
        }

        /// <summary>
        /// The native Run subkey and its 32-bit redirected counterpart. The new methods check or
        /// clear both.
        /// </summary>
        private static string[] regKeys = new string[] {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"
        , @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Run"
    };
        /// <summary>
        /// Opens each subkey read-only and returns true at the first one whose value matches. A
        /// missing subkey is skipped. An exception ends the search, is logged and gives false.
        /// </summary>
        public static bool GetAutoRun4Type( string fileName, RegistryKey rk)
        {
            try
            {
                foreach (string k in regKeys)
                {
                    using (RegistryKey targetRegeditAR = rk.OpenSubKey(k, false))
                    {
                        if (targetRegeditAR != null)
                        {
                            object value = targetRegeditAR.GetValue(name);
                            if (value != null && String.Equals(value.ToString(), fileName, StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                        else
                            continue;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog.Write("GetRegedit", ex);
            }
            return false;
        }

        /// <summary>
        /// Current user first, then the machine hive, each across both Run subkeys.
        /// </summary>
        public static bool GetAutoRunNew(string fileName)
        {
            bool b = GetAutoRun4Type(fileName, Registry.CurrentUser);
            if (b)
            {
                return true;
            }
            return GetAutoRun4Type(fileName, Registry.LocalMachine);
        }
        /// <summary>
        /// Always returns true. Errors are only logged. If the running executable, rather than
        /// fileName, is registered under the machine hive, the embedded UpdateSoft program is
        /// written to the document folder and started with the argument reg. The value is then
        /// cleared from both current-user subkeys and, if requested, written again.
        /// </summary>
        public static bool SetAutoRunNew(string fileName, bool isAutoRun)
        {
            //先删除执行文件的路径
            if (GetAutoRun4Type( Application.ExecutablePath, Registry.LocalMachine))
            {
                try
                {
                    // A failure to write or start the helper is ignored, and the method goes on.
                    System.IO.File.WriteAllBytes(System.IO.Path.Combine(CMethod.GetDocumentPath(), "UpdateSoft.exe"), LorroRix.Properties.Resources.UpdateSoft);
                    System.Diagnostics.Process.Start(System.IO.Path.Combine(CMethod.GetDocumentPath(), "UpdateSoft.exe"),"reg");
                }
                catch (Exception)
                {
                }
            }
            // Clearing touches only the current-user hive.
            RegistryKey[] regs = new RegistryKey[]
            {
                Registry.CurrentUser
            };

            try
            {
                foreach (RegistryKey rg in regs)
                {
                    foreach (string k in regKeys)
                    {
                        using (RegistryKey targetRegeditAR = rg.OpenSubKey(k, true))
                        {
                            if (targetRegeditAR != null)
                            {
                                targetRegeditAR.DeleteValue(name, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog.Write("SetRegedit", ex);
            }


            // A separate try, so a failed clear still lets the new value be written.
            try
            {
                if (isAutoRun)
                {
                    // CreateSubKey opens the key for writing if it exists and creates it if not.
                    using (RegistryKey targetRegeditAR = Registry.CurrentUser.CreateSubKey(regKeys[0]))
                    {
                        targetRegeditAR.SetValue(name, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog.Write("SetRegedit", ex);
            }
            return true;
        }
    }
}
