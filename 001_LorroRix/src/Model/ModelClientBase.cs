/*
 * Base of the synced records: uid and state raise PropertyChanged when set, and the create and
 * modify times are held both as received text and as a DateTime parsed lazily from it. The text is
 * read only while no parsed value is cached. Once a value is cached, or once one is set through
 * the Ex setter, later changes to the string are not seen.
 */
using System;
using LorroRix.Base;

namespace LorroRix.Model
{
    /// <summary>
    /// What every synced record shares: owner, state and the create and modify times. As with
    /// ModelList's done_time, the plain strings carry the JSON values and the Ex properties parse
    /// them on first read.
    /// </summary>
    public class ModelClientBase : NotificationObject
    {
        private long _uid;
        public long uid
        {
            get { return _uid; }
            set
            {
                _uid = value;
                RaisePropertyChanged("uid");
            }
        }

        private int _state;
        /// <summary>
        /// 0正常项；1完成；2删除
        /// </summary>
        public int state
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged("state");
            }
        }

        /// <summary>
        /// 传输用。记录JSON收到的值
        /// </summary>
        public string create_time { get; set; }

        private DateTime? _create_timeEx;
        public DateTime? create_timeEx
        {
            get
            {
                // Parses only while nothing is cached and text is present; e.g. "abc" fails, so
                // create_time is set to null and later reads return null without parsing again.
                if (!_create_timeEx.HasValue && !string.IsNullOrWhiteSpace(create_time))
                {
                    DateTime temp;
                    if (DateTime.TryParse(create_time, out temp))
                        _create_timeEx = temp;
                    else
                        create_time = null;
                }
                return _create_timeEx;
            }
            set
            {
                _create_timeEx = value;
                RaisePropertyChanged("create_time");
            }
        }

        /// <summary>
        /// 传输用。记录JSON收到的值
        /// </summary>
        public string modify_time { get; set; }

        private DateTime? _modify_timeEx;
        public DateTime? modify_timeEx
        {
            get
            {
                // Same lazy parse as create_timeEx: a good parse is cached, a bad one clears
                // modify_time.
                if (!_modify_timeEx.HasValue && !string.IsNullOrWhiteSpace(modify_time))
                {
                    DateTime temp;
                    if (DateTime.TryParse(modify_time, out temp))
                        _modify_timeEx = temp;
                    else
                        modify_time = null;
                }
                return _modify_timeEx;
            }
            set
            {
                _modify_timeEx = value;
                RaisePropertyChanged("modify_time");
            }
        }
    }
}
