/*
 * Opens the configuration file of the executable at exePath through ConfigurationManager and
 * returns the appSettings value whose key equals strKey, or null when no key matches.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Management;
using System.Configuration;
using WinForms = System.Windows.Forms;  

namespace LorroRix.Helper
{
    /// <summary>
    /// Parsing the application configuration file
    /// </summary>
    public class ConfigHelper
    {
        public static string GetAppConfig(string strKey,string exePath)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(exePath);
            // Keys are compared with ==, so the match is exact and case-sensitive.
            foreach (string key in config.AppSettings.Settings.AllKeys)
            {
                if (key == strKey)
                {
                    return config.AppSettings.Settings[strKey].Value;
                }
            }
            return null;
        }
    }
}
