/*
 * Defines UserItem, a to-do entry that UI bindings watch through PropertyChanged, plus two plain
 * data classes. Setting client_update_time recomputes client_update_timeStr through GetUserTime.
 * GetUserTime turns the update date into a Chinese or English label, chosen by the shared language
 * index in CState: today, yesterday, or a weekday name followed by the date. RefreshUserTime
 * re-runs that label when only the current day has moved on. Sorting and equality look only at
 * client_update_time, and the style properties return shared CState values instead of their own
 * fields.
 */
using System;
#region "using"
using System.Windows;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Timers;
using LorroRix.EnumClass;
using System.Windows.Threading;
using System.ComponentModel;
#endregion

namespace LorroRix.Model
{
    /// <summary>
    /// Two items compare as equal, and sort as ties, whenever their client_update_time values
    /// match, whatever their content or ids.
    /// </summary>
    public class UserItem : IComparable<UserItem>, IEquatable<UserItem>, INotifyPropertyChanged
    {
        #region "Field & Property"
        private string _content;
        private DateTime _client_create_time;
        private DateTime _client_update_time;
        private string _update_timeStr;
        private bool _isTimeVisible;
        /// <summary>
        /// Written as a side effect of GetUserTime: true when the update date is today, yesterday
        /// or later than today, false otherwise.
        /// </summary>
        public bool isWeekDay = false;
        private string listiduid_ = "";
        private DateTime? _stick_time;
        private DateTime? _done_time;
        #endregion
        #region "Function"
        /// <summary>
        /// The create time goes straight into its field, so no event is raised; the update time
        /// goes through its property so the label is filled in at once. Stick and done times are
        /// stored without notification.
        /// </summary>
        public UserItem(DateTime client_create_time, DateTime client_update_time, string content, long uid,
            string guid, string list_iduid, string list_id, DateTime update_timeNet, int state, DateTime? done_time, DateTime? stick_time = null)
        {
            this._client_create_time = client_create_time;
            // If this value equals default(DateTime), the field already holds it, so the setter
            // does nothing and client_update_timeStr stays null.
            this.client_update_time = client_update_time;

            this.content = content;
            this.uid = uid;
            this.guid = guid;
            this.listiduid = list_iduid;
            this.list_id = list_id;
            this.update_timeNet = update_timeNet;
            this.state = state;

            this._stick_time = stick_time;
            this._done_time = done_time;
        }
        public UserItem()
        {
        }
        #endregion
        #region "Binding Only"
        public DateTime create_time
        {
            get { return this._client_create_time; }
            set
            {
                if (value !=this._client_create_time)
                {
                    this._client_create_time = value;
                    RaisePropertyChanged("create_time");
                }
            }
        }
        public DateTime client_update_time
        {
            get { return _client_update_time; }
            set
            {
                if (value != _client_update_time)
                {
                    _client_update_time = value;
                    // The label is recomputed before the change event, so handlers that read
                    // client_update_timeStr see the new text.
                    client_update_timeStr = GetUserTime();
                    RaisePropertyChanged("client_update_time");
                }
            }
        }

        public DateTime update_timeNet { get; set; }
        public string client_update_timeStr
        {
            get { return _update_timeStr; }
            set
            {
                if (value != _update_timeStr)
                {
                    _update_timeStr = value;
                    RaisePropertyChanged("client_update_timeStr");
                }
            }
        }

        private string GetUserTime()
        {
            // Only dates are subtracted, so time of day is ignored: an item updated at 23:59
            // yesterday and read at 00:01 today gives diff.Days of 1.
            var diff = CMethod.GetDateTimeNow().Date - client_update_time.Date;

            // A future update date gives a negative Days value, which passes this test but matches
            // neither 0 nor 1, so the label is empty.
            if (diff.Days <= 1)
            {
                isWeekDay = true;
                if (diff.Days == 0)
                {
                    // Language index 0 selects the Chinese text; any other index selects English.
                    if (CState.clan.GetLanUsingIndex() == 0)
                        return"今天";
                    else
                        return "Today";
                }
                else if (diff.Days == 1)
                {
                    if (CState.clan.GetLanUsingIndex() == 0)
                        return "昨天";
                    else
                        return "Yesterday";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                isWeekDay = false;
                string str;
                if (CState.clan.GetLanUsingIndex() == 0)
                {
                    // DayOfWeek converts to 0 for Sunday up to 6 for Saturday, so the weekday
                    // arrays are indexed Sunday first and need seven entries.
                    str = CState.weekdaysZh[ Convert.ToInt32(client_update_time.DayOfWeek)];
                }
                else
                {
                    str = CState.weekdaysEn[Convert.ToInt32(client_update_time.DayOfWeek)];
                }
                return str + " " + client_update_time .ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Lets a caller update the label when the day changes but client_update_time does not,
        /// such as after midnight; when the text differs, the setter raises client_update_timeStr
        /// and this method raises client_update_time as well.
        /// </summary>
        public void RefreshUserTime()
        {
            if (GetUserTime() != client_update_timeStr)
            {
                client_update_timeStr = GetUserTime();
                RaisePropertyChanged("client_update_time");
            }
        }

        public string content
        {
            get { return _content; }
            set
            {
                if (value != this._content)
                {
                    this._content = value;
                    RaisePropertyChanged("content");
                }
            }
        }
        #endregion
        #region "Network -Save -Indirect Binding"
        public string guid { get; set; }
        public long uid { get; set; }
        
        public string listiduid { 
            get 
            {
                // While the shared user id equals CState.UidNull this returns an empty string; the
                // stored value is kept and is returned again once the id changes.
                if(CState.userShare.myUid == CState.UidNull)
                {
                    return "";
                }
                return listiduid_; 
            }
            set
            {
                this.listiduid_ = value;
            }
        }
        public string list_id { get; set; }

      

        #endregion
        #region "Interface Comparable"
        /// <summary>
        /// Orders ascending by client_update_time; other must not be null, since its property is
        /// read without a check.
        /// </summary>
        public int CompareTo(UserItem other)
        {
            if (this.client_update_time == other.client_update_time) return 0;
            return this.client_update_time.CompareTo(other.client_update_time);
        }
        #endregion
        #region  "IEquatable<UserItem>"
        public bool Equals(UserItem other)
        {
            return client_update_time == other.client_update_time;
        }
        #endregion
        #region "子项目规范"
        /// <summary>
        /// 0正常项；1完成；2删除
        /// </summary>
        public int state { get; set; }

        public bool isTimeVisible
        {
            get { return _isTimeVisible; }
            set
            {
                if (value != _isTimeVisible)
                {
                    _isTimeVisible = value;
                    RaisePropertyChanged("isTimeVisible");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
        #region "UI Binding"
        /// <summary>
        /// Stick_time and Done_time store values without raising PropertyChanged, so bindings to
        /// them, or to DotBrush, which reads the stick time, pick up a change only when read again.
        /// </summary>
        public DateTime? Stick_time
        {
            get { return _stick_time; }
            set { _stick_time = value; }
        }
        public DateTime? Done_time
        {
            get { return _done_time; }
            set { _done_time = value; }
        }
        private FontFamily _myFontFamily = new FontFamily("Microsoft YaHei UI");
        /// <summary>
        /// The getter always returns CState.fontFamily; the setter only updates the private field
        /// and raises the event, so bound controls re-read the shared value. myFontBrush,
        /// myFontSize, myFontPadding and myMargin follow the same pattern with their own CState
        /// values.
        /// </summary>
        public FontFamily myFontFamily
        {
            get { return CState.fontFamily; }
            set 
            {
                if (value != _myFontFamily)
                {
                    _myFontFamily = value;
                    RaisePropertyChanged("myFontFamily");
                }
            }
        }

        /// <summary>
        /// 字符样式动态数据
        /// </summary>
        private Brush _myFontBrush = System.Windows.Media.Brushes.White;
        public Brush myFontBrush
        {
            get { return  CState.fontColor; }
            set
            {
                this._myFontBrush = value;
                RaisePropertyChanged("myFontBrush");
            }
        }

        /// <summary>
        /// 字符样式动态数据
        /// </summary>
        private double _myFontSize = 20;
        public double myFontSize
        {
            get { return CState.fontSize; }
            set
            {
                this._myFontSize = value;
                RaisePropertyChanged("myFontSize");
            }
        }
        /// <summary>
        /// 字符样式动态数据
        /// </summary>
        Thickness fontPadding = new Thickness(16, 7, 0,  7);
        public Thickness myFontPadding
        {
            get { return CState.fontPadding; }
            set
            {
                this.fontPadding = value;
                RaisePropertyChanged("myFontPadding");
            }
        }

        /// <summary>
        /// An item with a stick time shows a dot of RGB 255, 204, 0; others show white. A new brush
        /// is created on each read.
        /// </summary>
        public SolidColorBrush DotBrush
        {
            get
            {
                if (_stick_time.HasValue == true)
                    return new SolidColorBrush(Color.FromRgb(255, 204, 00));
                else
                    return System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// 默认居中
        /// </summary>
        private Thickness _myMargin = new Thickness(0, 0, 0, 0);
        public Thickness myMargin
        {
            get { return CState.EclipsePadding; }
            set
            {
                this._myMargin = value;
                RaisePropertyChanged("myMargin");
            }
        }
        #endregion
    }
    
    #region "旧的未使用"
    /// <summary>
    /// Plain holder of one record's fields, with ids and checksum as strings and nullable done and
    /// stick times.
    /// </summary>
    public class CResultList
    {
        public string uid {set;get;}
        public string list_id {set;get;}
        public DateTime client_time {set;get;}
        public DateTime create_time  {set;get;}
        public DateTime modify_time {set;get;}
        public string content {set;get;}
        public string checksum {set;get;}
        public int state { get; set; }
        public DateTime? done_time { get; set; }
        public DateTime? stick_time { get; set; }
    }

    class CResultOne
    {
    }
    #endregion
}
