using System;

namespace LorroRix
{
    /// <summary>
    /// Date and time text as the service and the local store take it.
    /// </summary>
    class TimeCov
    {
        /// <summary>
        /// "yyyy-MM-dd HH:mm:ss", or without the seconds when isSecond is false.
        /// </summary>
        public static string ToDateTimeStr(DateTime dt, bool isSecond = true)
        {
            return dt.ToString(isSecond ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// A missing time gives an empty string.
        /// </summary>
        public static string ToDateTimeStr(DateTime? dt, bool isSecond = true)
        {
            return dt.HasValue ? ToDateTimeStr(dt.Value, isSecond) : "";
        }

        /// <summary>
        /// Text that does not parse gives CState.dateNull.
        /// </summary>
        public static DateTime ToDateTime(string str)
        {
            DateTime dt;
            return DateTime.TryParse(str, out dt) ? dt : CState.dateNull;
        }

        /// <summary>
        /// Text that does not parse gives null.
        /// </summary>
        public static DateTime? ToDateTimeCanNull(string str)
        {
            DateTime dt;
            return DateTime.TryParse(str, out dt) ? dt : (DateTime?)null;
        }
    }
}
