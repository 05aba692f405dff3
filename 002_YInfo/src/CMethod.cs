/*
 * Supplies shared helpers: a client version string built from a fixed prefix plus the mutable
 * static clientType, URL escaping of a string, and conversion of a DateTime to whole seconds after
 * a fixed tick offset.
 */
using System;

namespace YInfo
{
    public class CMethod
    {
        public static string clientType = "lorrorix";

        public static string versionAndType
        {
            get
            {
                return "pc_V3.1.2_" + clientType;
            }
        }

        public static string EncodeStr(string para)
        {
            return Uri.EscapeDataString(para);
        }

        public static long GetTimeStamp(DateTime dt)
        {
            return (dt.ToUniversalTime().Ticks - 621355968000000000) / TimeSpan.TicksPerSecond;
        }
    }
}
