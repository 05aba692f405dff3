/*
 * ModelBoard keeps a board's settings as bindable properties, and each setter stores its field and
 * then raises a change notice with the property's name. Two string properties hold JSON:
 * board_filter_rule and list_sort_result. board_filter_rule_TagList and list_sort_resultEx parse
 * that JSON again on every read, fall back to empty defaults, and write back through the raw
 * string properties. Cboard_filter_rule is the parsed filter, and its IsMatch checks a ModelList's
 * tags against the included and excluded tag lists.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorroRix.Model
{
    public class ModelBoard : ModelClientBase
    {
        /// <summary>
        /// 清单序号
        /// </summary>
        private string _board_id;
        /// <summary>
        /// 清单标题
        /// </summary>
        private string _board_name;
        /// <summary>
        /// 筛选类别类型
        /// </summary>
        private int _board_filter_type;
        /// <summary>
        /// 清单筛选方式
        /// </summary>
        private string _board_filter_rule;
        /// <summary>
        /// 已排序列表
        /// </summary>
        private string _list_sort_result;
        /// <summary>
        /// 类型 0:list,1:Plan
        /// </summary>
        private int _type;
        /// <summary>
        /// 是否隐藏 1:隐藏
        /// </summary>
        private int _isHide;
        /// <summary>
        /// 是否显示在状态栏 1：是
        /// </summary>
        private bool _isStatusTextVisible;

        /// <summary>
        /// 清单序号
        /// </summary>
        public string board_id
        {
            get
            {
                return _board_id;
            }

            set
            {
                _board_id = value;
                this.RaisePropertyChanged("board_id");
            }
        }
        /// <summary>
        /// 清单标题
        /// </summary>
        public string board_name
        {
            get
            {
                return _board_name;
            }

            set
            {
                _board_name = value;
                this.RaisePropertyChanged("board_name");
            }
        }
        /// <summary>
        /// 筛选类别类型
        /// </summary>
        public int board_filter_type
        {
            get
            {
                return _board_filter_type;
            }

            set
            {
                _board_filter_type = value;
                this.RaisePropertyChanged("board_filter_type");
            }
        }
        /// <summary>
        /// 清单筛选方式
        /// </summary>
        public string board_filter_rule
        {
            get
            {
                return _board_filter_rule;
            }

            set
            {
                _board_filter_rule = value;
                this.RaisePropertyChanged("board_filter_rule");
            }
        }
        /// <summary>
        /// 文章推荐的筛选规则
        /// </summary>
        public Cboard_filter_rule board_filter_rule_TagList
        {
            get
            {
                // A blank or whitespace rule gives a new default rule instead of null, so callers
                // can read its lists without a null check.
                if (!string.IsNullOrWhiteSpace(_board_filter_rule))
                {
                    Cboard_filter_rule rule = null;
                    // Malformed JSON is swallowed here. The JSON text null also deserializes to
                    // null, and the check below turns both cases into the default rule.
                    try
                    {
                        rule = JsonConvert.DeserializeObject<Cboard_filter_rule>(_board_filter_rule);
                    }
                    catch (Exception ex) { }
                    if (rule == null)
                        rule = new Cboard_filter_rule(new List<string>(), CState.contain_listDefault);
                    // A new object is built on each read, so changing its lists leaves the stored
                    // string as it was. Changes only persist once the rule is assigned back
                    // through the setter.
                    return rule;
                }
                else
                {
                    return new Cboard_filter_rule(new List<string>(), CState.contain_listDefault);
                }
            }
            set
            {
                // This goes through the board_filter_rule setter rather than the field, so the
                // change notice fires under the name board_filter_rule. Assigning null stores the
                // text null, which reads back as the default rule.
                board_filter_rule = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// 已排序列表
        /// </summary>
        public string list_sort_result
        {
            get
            {
                return _list_sort_result;
            }

            set
            {
                _list_sort_result = value;
                this.RaisePropertyChanged("list_sort_result");
            }
        }
        /// <summary>
        /// 解析后的已排序列表
        /// </summary>
        public List<string> list_sort_resultEx
        {
            get
            {
                // Blank text, bad JSON and the JSON text null all read as a new empty list, never
                // as null.
                if (!string.IsNullOrWhiteSpace(_list_sort_result))
                {
                    List<string> list = null;
                    try
                    {
                        list = JsonConvert.DeserializeObject<List<string>>(_list_sort_result);
                    }
                    catch (Exception ex) { }
                    if (list == null)
                        list = new List<string>();
                    // Each read gives a fresh list, so adding to it changes nothing until the list
                    // is assigned back.
                    return list;
                }
                else
                {
                    return new List<string>();
                }
            }
            set
            {
                // The serialized list goes through list_sort_result so that its change notice is
                // raised.
                list_sort_result = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// 获取导入后的结果（旧id会导致，流水账无法导入）
        /// </summary>
        /// <returns></returns>
        public string GetImportInfo()
        {
            // The name and the raw sort JSON are joined with no separator. For example, the name
            // Work with the list ["a","b"] gives Work["a","b"]. With no sort result the string is
            // just the name.
            return $@"{_board_name}{list_sort_result}";
        }

        /// <summary>
        /// 类型 0:list,1:Plan
        /// </summary>
        public int type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
                this.RaisePropertyChanged("type");
            }
        }
        /// <summary>
        /// 是否隐藏 1:隐藏
        /// </summary>
        public int isHide
        {
            get
            {
                return _isHide;
            }

            set
            {
                _isHide = value;
                this.RaisePropertyChanged("isHide");
            }
        }
        /// <summary>
        /// 是否显示在状态栏 1：是
        /// </summary>
        public bool isStatusTextVisible
        {
            get
            {
                return _isStatusTextVisible;
            }

            set
            {
                _isStatusTextVisible = value;
                this.RaisePropertyChanged("isStatusTextVisible");
            }
        }
        public ModelBoard()
        {

        }
    }

    public class Cboard_filter_rule
    {
        /// <summary>
        /// 全部笔记替这些标签  全部笔记增加一条类型
        /// </summary>
       public Cboard_filter_rule(List<string> _contain_tag,List<string> _contain_list)
        {
            // except_tag always starts empty. The two lists passed in are stored by reference, not
            // copied.
            this.contain_tag = _contain_tag;
            this.except_tag = new List<string>();
            this.contain_list = _contain_list;
        }
        /// <summary>
        /// 包含这些元素中的任何一个
        /// </summary>
        public List<string> contain_tag { get; set; }
        /// <summary>
        /// 不包含这些元素中的任何一个
        /// </summary>
        public List<string> except_tag { get; set; } 
        /// <summary>
        /// 文章推荐的筛选规则,包含的列表
        /// </summary>
        public List<string> contain_list { get; set; }

        /// <summary>
        /// Whether the rule chooses the task by its tags: every tag, one of its tags, or "no tag"
        /// for a task without tags; never a task with an excluded tag.
        /// </summary>
        public bool IsMatch(ModelList m)
        {
            // Exclusion is checked first and wins over every inclusion case. For example, tags
            // {a,b} with except {b} gives false even when contain_tag holds CState.allTag.
            if (except_tag != null && m.tag_list.Intersect(except_tag).Any())
                return false;
            // A task matches in one of three ways: contain_tag holds the all-tag marker, the task
            // shares at least one tag with contain_tag, or the task has no tags and contain_tag
            // holds the no-tag marker. For example, tags {} with contain {noTag} gives true, while
            // tags {c} with contain {a, noTag} gives false.
            return contain_tag.Contains(CState.allTag) || m.tag_list.Intersect(contain_tag).Any()
                || (m.tag_list.Count == 0 && contain_tag.Contains(CState.noTag));
        }
    }
}
