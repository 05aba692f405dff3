/*
 * Defines ModelList, a bindable list entry built on ModelClientBase, which supplies state,
 * modify_timeEx and RaisePropertyChanged. Done and stick times arrive as raw strings from JSON and
 * are parsed lazily into the nullable done_timeEx and stick_timeEx, which the UI uses. GetUserTime
 * turns modify_timeEx into a today, yesterday or weekday-and-date label in the language picked by
 * CState and stores it in client_update_timeStr. The read-only UI properties at the end derive the
 * dot colour, strikethrough, read-only and focus flags from state.
 */
using System;
using System.Collections.Generic;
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
#endregion
namespace LorroRix.Model
{
    public class ModelList : ModelClientBase
    {
        private string _list_id;
        /// <summary>
        /// 曾经叫Client_id随机生成
        /// </summary>
        public string list_id
        {
            get { return _list_id; }
            set
            {
                _list_id = value;
                RaisePropertyChanged("list_id");
            }
        }

        private string _content;
        public string content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged("content");
            }
        }

        /// <summary>
        /// 传输用
        /// </summary>
        public string checksum { get { return CMethod.GetMD5(content); } }

        /// <summary>
        /// 传输用。记录JSON收到的值。用于输出Model变化
        /// </summary>
        public string done_time { get; set; }

        /// <summary>
        /// 实际使用的时间。用于绑定时间。
        /// </summary>
        private DateTime? _done_timeEx;
        /// <summary>
        /// 实际使用的时间
        /// </summary>
        public DateTime? done_timeEx
        {
            // Parses done_time only while no parsed value is cached; once cached, later changes to
            // the done_time string are not seen here. A string that fails to parse, such as an
            // all-zero date, clears both the cache and done_time, so it is not parsed again.
            get
            {
                if (!_done_timeEx.HasValue && !string.IsNullOrWhiteSpace(done_time))
                {
                    DateTime temp;
                    if (DateTime.TryParse(done_time, out temp))
                    {
                        _done_timeEx = temp;
                    }
                    else
                    {
                        _done_timeEx = null;
                        done_time = null;
                    }
                }
                return _done_timeEx;
            }
            set
            {
                // Setting does not rewrite the done_time string; it raises done_time for dependent
                // bindings and recomputes the label, which needs modify_timeEx to hold a value.
                _done_timeEx = value;
                RaisePropertyChanged("done_time");//依赖于这个属性。
                client_update_timeStr = GetUserTime();//刷新UI
            }
        }

        /// <summary>
        /// 传输用。记录JSON收到的值。用于输出Model变化
        /// </summary>
        public string stick_time { get; set; }

        /// <summary>
        /// 实际使用的时间。用于绑定时间。
        /// </summary>
        private DateTime? _stick_timeEx;
        /// <summary>
        /// 实际使用的时间
        /// </summary>
        public DateTime? stick_timeEx
        {
            get
            {
                if (!_stick_timeEx.HasValue && !string.IsNullOrWhiteSpace(stick_time))
                {
                    DateTime temp;
                    if (DateTime.TryParse(stick_time, out temp))
                    {
                        _stick_timeEx = temp;
                    }
                    else
                    {
                        _stick_timeEx = null;
                        stick_time = null;
                    }
                }
                return _stick_timeEx;
            }
            set
            {
                // Same rules as done_timeEx: the stick_time string is left unchanged and the label
                // is recomputed, so modify_timeEx must hold a value.
                _stick_timeEx = value;
                RaisePropertyChanged("stick_time");//依赖于这个属性。
                client_update_timeStr = GetUserTime();//刷新UI
            }
        }


        private string _plan_id;
        /// <summary>
        /// 传输用，所属计划标识
        /// </summary>
        public string plan_id
        {
            get { return _plan_id; }
            set
            {
                _plan_id = value;
                RaisePropertyChanged("plan_id");
            }
        }

        private List<string> _tag_list;
        /// <summary>
        /// Never returns null: the first read creates an empty list without raising a change event,
        /// and an assigned null is replaced on the next read.
        /// </summary>
        public List<string> tag_list
        {
            get
            {
                if (_tag_list == null)
                    _tag_list = new List<string>();
                return _tag_list;
            }
            set
            {
                _tag_list = value;
                RaisePropertyChanged("tag_list");
            }
        }

        private bool _isTimeVisible;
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
        /// <summary>
        /// Set by GetUserTime: true for today, yesterday or a later date, false for older ones.
        /// </summary>
        public bool isWeekDay = false;
        private string _update_timeStr;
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

        /// <summary>
        /// Works like UserItem's label logic but on modify_timeEx, compared by date only; for
        /// example, an entry modified two days ago, in English, gives its weekday name, a space and
        /// the yyyy-MM-dd date.
        /// </summary>
        private string GetUserTime()
        {
            var diff = CMethod.GetDateTimeNow().Date - modify_timeEx.Value.Date;

            // Future dates yield negative Days and an empty label.
            if (diff.Days <= 1)
            {
                isWeekDay = true;
                if (diff.Days == 0)
                {
                    if (CState.clan.GetLanUsingIndex() == 0)
                        return "今天";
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
                    // DayOfWeek runs from 0 for Sunday, so the weekday arrays start with Sunday.
                    str = CState.weekdaysZh[Convert.ToInt32(modify_timeEx.Value.DayOfWeek)];
                }
                else
                {
                    str = CState.weekdaysEn[Convert.ToInt32(modify_timeEx.Value.DayOfWeek)];
                }
                return str + " " + modify_timeEx.Value.ToString("yyyy-MM-dd");
            }
        }

        #region "UI Binding"
        public SolidColorBrush DotBrush
        {
            get
            {
                // Only a to-do entry whose stick time is later than CState.dateNullDefault shows
                // the RGB 255, 204, 0 dot; entries in any other state, or with a stick time at or
                // before that default, show white.
                if (this.state == (int)EContentState.Todo && stick_timeEx.HasValue && stick_timeEx.Value > CState.dateNullDefault)
                    return new SolidColorBrush(Color.FromRgb(255, 204, 0));
                else
                    return System.Windows.Media.Brushes.White;
            }
        }

        public System.Windows.TextDecorationCollection mTextDecorations
        {
            get
            {
                // Done entries are struck through; null leaves other entries undecorated.
                if (this.state == (int)EContentState.Done)
                    return System.Windows.TextDecorations.Strikethrough;
                else
                    return null;
            }
        }

        /// <summary>
        /// mIsReadOnly and mFocusable are both computed from state alone, so a done entry can be
        /// neither edited nor focused.
        /// </summary>
        public bool mIsReadOnly
        {
            get
            {
                if (state == (int)EContentState.Done) return true;
                return false;
            }
        }

        public bool mFocusable
        {
            get
            {
                //0正常项；1完成；2删除
                if (state == (int)EContentState.Done) return false;
                return true;
            }
        }
        #endregion
    }
}
