/*
 * Defines ModelTag, a bindable tag record on ModelClientBase with an id, a name, a statistics text
 * and a visibility flag. Each setter stores its value and raises PropertyChanged with the
 * property's name, even when the value is unchanged.
 */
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
    public class ModelTag : ModelClientBase
    {
        private string _tag_id;
        public string tag_id
        {
            get { return _tag_id; }
            set
            {
                _tag_id = value;
                RaisePropertyChanged("tag_id");
            }
        }

        private string _tag_name;
        public string tag_name
        {
            get { return _tag_name; }
            set
            {
                _tag_name = value;
                RaisePropertyChanged("tag_name");
            }
        }

        /// <summary>
        /// Holds ready-made display text; nothing here builds or parses it.
        /// </summary>
        private string _listStatistics;
        /// <summary>
        /// 文字描述格式：待办24件，完成27件
        /// </summary>
        public string listStatistics
        {
            get { return _listStatistics; }
            set
            {
                _listStatistics = value;
                RaisePropertyChanged("listStatistics");
            }
        }

        private bool _isStatusTextVisible;
        /// <summary>
        /// Unlike ModelPlan, this flag is not derived from listStatistics; callers set it
        /// themselves.
        /// </summary>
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
