/*
 * Defines ModelPlan, a bindable plan record on ModelClientBase. Every setter raises
 * PropertyChanged even when the value is unchanged, and plan_type also notifies its derived label
 * plan_type_Str. GetImportInfo joins the searchable fields into one string for keyword matching.
 * Setting statusText also sets isStatusTextVisible, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#region "using"
using System.Windows;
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
    public class ModelPlan : ModelClientBase
    {
        private string _plan_id;
        public string plan_id
        {
            get { return _plan_id; }
            set
            {
                _plan_id = value;
                RaisePropertyChanged("plan_id");
            }
        }

        private string _plan_name;
        public string plan_name
        {
            get { return _plan_name; }
            set
            {
                _plan_name = value;
                RaisePropertyChanged("plan_name");
            }
        }

        private int _plan_type;
        public int plan_type
        {
            get { return _plan_type; }
            set
            {
                _plan_type = value;
                RaisePropertyChanged("plan_type");
                // plan_type_Str is computed from plan_type, so its bindings must be told here.
                RaisePropertyChanged("plan_type_Str");
            }
        }

        public string plan_type_Str
        {
            get
            {
                // Year and Year2 share the short year label; any other value gives an empty
                // string.
                switch (plan_type)
                {
                    case (int)EPlanType.Day:
                        return CState.clan.GetLanFromEnum(EMulLanguage.strDayShort);
                    case (int)EPlanType.Week:
                        return CState.clan.GetLanFromEnum(EMulLanguage.strWeekShort);
                    case (int)EPlanType.Month:
                        return CState.clan.GetLanFromEnum(EMulLanguage.strMonthShort);
                    case (int)EPlanType.Year:
                    case (int)EPlanType.Year2:
                        return CState.clan.GetLanFromEnum(EMulLanguage.strYearShort);
                    default:
                        return "";
                }
            }
        }

        private string _plan_rule;
        /// <summary>
        /// 1-JSON格式化字符串
        /// </summary>
        public string plan_rule
        {
            get 
            {
                // A null rule reads as an empty string, so callers and GetImportInfo never see
                // null.
                if (_plan_rule == null) return "";
                else return _plan_rule; 
            }
            set
            {
                _plan_rule = value;
                RaisePropertyChanged("plan_rule");
            }
        }

        /// <summary>
        /// Starts as an empty list, but the setter accepts null, which GetImportInfo guards
        /// against.
        /// </summary>
        private List<string> _tag_list = new List<string>();
        /// <summary>
        /// 序列化JSON对象传输
        /// </summary>
        public List<string> tag_list
        {
            get { return _tag_list; }
            set
            {
                _tag_list = value;
                RaisePropertyChanged("tag_list");
            }
        }

        private DateTime? _plan_create_note_time;
        /// <summary>
        /// May stay null; the setter raises its event with no checks on the value.
        /// </summary>
        public DateTime? plan_create_note_time
        {
            get { return _plan_create_note_time; }
            set
            {
                _plan_create_note_time = value;
                RaisePropertyChanged("plan_create_note_time");
            }
        }
        /// <summary>
        /// 把想要的关键字查询串拼起来
        /// </summary>
        /// <returns></returns>
        public string GetImportInfo()
        {
            // Fields are joined with no separator: name Run, tags a and b, type 1 and rule {} give
            // Runab1{}.
            return string.Format("{0}{1}{2}{3}",
                plan_name,
                tag_list != null ?
                    string.Join("", tag_list) : "",
                plan_type,
                plan_rule);
        }

        private string _statusText;
        /// <summary>
        /// 托管数量信息，包含错误信息
        /// </summary>
        public string statusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                RaisePropertyChanged("statusText");
                // The flag follows the text: null, empty or whitespace-only text hides it,
                // anything else shows it.
                isStatusTextVisible = string.IsNullOrWhiteSpace(value) ? false : true;
            }
        }

        private bool _isStatusTextVisible;
        public bool isStatusTextVisible
        {
            get { return _isStatusTextVisible; }
            set
            {
                _isStatusTextVisible = value;
                RaisePropertyChanged("isStatusTextVisible");
            }
        }
    }
}
