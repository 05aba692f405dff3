/*
 * Edit dialog for one plan: the user renames it, picks tags and sets a repeat rule (daily, weekly,
 * monthly, yearly, or yearly with lunar labels). The constructor parses the plan's plan_rule
 * string into selections and builds clickable week, day or month buttons. The rule checkboxes and
 * the two year options rebuild those buttons as the user switches type. On confirm the buttons are
 * read back into plan_rule and tag_list. The plan is saved through CDBNetV3 and CDBV3, and added
 * to the shared collections on CState.fStart, only when it is new or its GetImportInfo text
 * changed. plan_type on the edited object is the state every handler reads to decide which buttons
 * to show and how to save them.
 */
using NPOI.XSSF.Util;
using OtherPro.ViewCtr;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorroRix.EnumClass;
using LorroRix.Model;
using LorroRix.ViewCtrl;

namespace LorroRix.View
{
    public partial class WinPlanSetting : Window
    {
        /// <summary>
        /// The plan being edited is the very object passed to the constructor, so name, type, time
        /// and rule changes are made on that object in place.
        /// </summary>
        private ModelPlan modelPlan = null;
        /// <summary>
        /// Holds one toggle per entry of CState.fStart.listBingObsTag, in enumeration order; each
        /// carries its tag_id in Tag so confirm can rebuild tag_list from the checked ones.
        /// </summary>
        private uBorderTextBlock[] uArrayTag = null;
        /// <summary>
        /// Snapshot of GetImportInfo taken before any edit; confirm compares it with a fresh one to
        /// skip saving an existing plan that did not change.
        /// </summary>
        private string importInfoBak = string.Empty;

        public WinPlanSetting(ModelPlan m)
        {
            // Named controls such as uh, txtContent and the rule checkboxes exist only after this
            // call, so every line below depends on it running first.
            InitializeComponent();

            // An empty or whitespace plan_id marks a new plan throughout the class; that case gets
            // a fixed title instead of the localized one.
            if (string.IsNullOrWhiteSpace(m.plan_id))
            {
                uh.Title = "新建计划";
            }
            else
            {
                uh.Title = CState.clan.GetLanFromEnum(EMulLanguage.strPlan);
            }
            mychkDay.Text = CState.clan.GetLanFromEnum(EMulLanguage.strDay);
            mychkWeek.Text = CState.clan.GetLanFromEnum(EMulLanguage.strWeek);
            mychkMon.Text = CState.clan.GetLanFromEnum(EMulLanguage.strMonth);
            mychkYear.Text = CState.clan.GetLanFromEnum(EMulLanguage.strYear);

            // Taken before modelPlan is read into the form, so any later edit shows up as a
            // difference on confirm.
            importInfoBak = m.GetImportInfo();
            modelPlan = m;
            this.txtContent.Text = m.plan_name;



            // 标签设置按钮
            this.uArrayTag = new uBorderTextBlock[CState.fStart.listBingObsTag.Count];
            // The enumeration yields key/value pairs, not positions, so index places each new
            // toggle in uArrayTag alongside adding it to wpTag.
            var index = 0;
            foreach (var kv in CState.fStart.listBingObsTag)
            {
                var value = kv.Value;
                // A tag starts checked only when the plan already lists its tag_id; a null
                // tag_list leaves every tag unchecked.
                this.uArrayTag[index] = new uBorderTextBlock()
                {
                    Height = 20,
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(9, 3, 9, 3),
                    Text = value.tag_name,
                    FontSize = 12,
                    BorderThickness = new Thickness(1),
                    IsChecked = this.modelPlan.tag_list != null && this.modelPlan.tag_list.Contains(value.tag_id),
                    IsCanClick = true,
                    Margin = new Thickness(0, 0, 12, 12),
                    Tag = value.tag_id
                };
                this.wpTag.Children.Add(this.uArrayTag[index]);
                index++;
            }

            // 规则设置
            var listChecked = this.GetPlanRuleInt();
            // For week and month plans plan_rule is a comma list, e.g. "1,3" checks Monday and
            // Wednesday or days 1 and 3. For year plans it holds MMDD items. A plan_type matching
            // no case leaves the rule area untouched.
            switch (this.modelPlan.plan_type)
            {
                case (int)EPlanType.Day:
                    this.mychkDay.IsChecked = true;
                    // Daily plans carry no rule, so both the day area and the month area are
                    // hidden.
                    this.borderDate.Visibility = Visibility.Collapsed;
                    this.borderMonth.Visibility = Visibility.Collapsed;
                    break;
                case (int)EPlanType.Week:
                    this.mychkWeek.IsChecked = true;
                    this.borderDate.Visibility = Visibility.Visible;
                    this.borderMonth.Visibility = Visibility.Collapsed;
                    this.CreateWeek(listChecked);
                    break;
                case (int)EPlanType.Month:
                    this.mychkMon.IsChecked = true;
                    this.borderDate.Visibility = Visibility.Visible;
                    this.borderMonth.Visibility = Visibility.Collapsed;
                    // Always 31 day buttons regardless of month length, with the saved day numbers
                    // checked.
                    this.CreateDay(31, listChecked);
                    break;
                case (int)EPlanType.Year:
                    this.mychkYear.IsChecked = true;
                    this.uYear1.IsChecked = true;
                    this.uYear2.IsChecked = false;
                    // For example plan_rule "0305" gives {3: [5]}, which checks month 3 and then
                    // day 5 in the grid CreateMonth builds.
                    var dicChecked1 = this.GetPlanRuleDic();
                    this.borderDate.Visibility = Visibility.Visible;
                    this.borderMonth.Visibility = Visibility.Visible;
                    this.CreateMonth(dicChecked1);
                    break;
                // Unlike case 4, this case does not set borderDate or borderMonth directly;
                // CreateMonth shows the borders, and flag 1 labels months and days in lunar form,
                // as choosing lunar in the dialog does.
                case (int)EPlanType.Year2:
                    this.mychkYear.IsChecked = true;
                    this.uYear1.IsChecked = false;
                    this.uYear2.IsChecked = true;
                    var dicChecked2 = this.GetPlanRuleDic();
                    this.CreateMonth(dicChecked2, 1);
                    break;
            }

            // Only a new plan gets focus in the name box, so the user can type the name at once.
            if (string.IsNullOrWhiteSpace(m.plan_id))
            {
                this.txtContent.Focus();
            }

            // 窗口不出现后，其他窗口在上面
            this.Activated += (o, e1) =>
            {
                // The window is topmost only while active; losing activation drops the flag so
                // other windows can come in front.
                this.Topmost = true;
            };
            this.Deactivated += (o, e1) =>
            {
                this.Topmost = false;
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void uHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove moves the window with the mouse from the header; any exception it
                // throws, such as when the button is no longer down, is swallowed.
                DragMove();
            }
            catch (System.Exception)
            {
                ;
            }
        }

        private void uHeader_CloseEx(object sender, RoutedEventArgs e)
        {
            // Closes without writing to storage, though a plan_type already changed by the rule
            // handlers stays on the passed object.
            this.Close();
        }

        private void uHeader_Confirm(object sender, RoutedEventArgs e)
        {
            // Time and name are written before the empty check, so they land on the object even
            // when nothing is saved.
            this.modelPlan.modify_timeEx = CMethod.GetDateTimeNow();
            this.modelPlan.plan_name = this.txtContent.Text;

            // A new plan with a blank name is neither saved nor closed and the dialog stays open;
            // an existing plan with a blank name still goes through.
            if (string.IsNullOrWhiteSpace(this.modelPlan.plan_name)
                && string.IsNullOrWhiteSpace(this.modelPlan.plan_id))
            {
                ;
            }
            else
            {
                // 保存标签
                this.modelPlan.tag_list = this.uArrayTag.Where(item => item.IsChecked).Select(item => string.Format("{0}", item.Tag)).ToList();

                // 保存规则
                switch (this.modelPlan.plan_type)
                {
                    case (int)EPlanType.Day: // 每天 不需要保存规则
                        break;
                    case (int)EPlanType.Week: // 每周
                        // Week tags run "1" to "7" with Monday as 1, so checking Monday and Sunday
                        // stores "1,7"; nothing checked stores "".
                        var listWeek = this.uArrayWeek.Where(item => item.IsChecked).Select(item => item.Tag).ToList();
                        this.modelPlan.plan_rule = string.Join(",", listWeek);
                        break;
                    case (int)EPlanType.Month: // 每月
                        // Day tags run "1" to "31"; checking days 1 and 15 stores "1,15".
                        var listDay = this.uArrayDate.Where(item => item.IsChecked).Select(item => item.Tag).ToList();
                        this.modelPlan.plan_rule = string.Join(",", listDay);
                        break;
                    case (int)EPlanType.Year: // 每年
                    case (int)EPlanType.Year2: // 每年（农历）
                        // uArrayDate stays null until some day grid has been built; the rule is
                        // then stored empty.
                        if (this.uArrayDate == null)
                        {
                            this.modelPlan.plan_rule = "";
                        }
                        else
                        {
                            // Only the first checked month and day are used; for year plans the
                            // click handlers keep at most one of each checked.
                            var listMonth1 = this.uArrayMonth.Where(item => item.IsChecked).Select(item => string.Format("{0}", item.Tag)).ToList();
                            var listDay1 = this.uArrayDate.Where(item => item.IsChecked).Select(item => string.Format("{0}", item.Tag)).ToList();
                            if (listMonth1.Count > 0 && listDay1.Count > 0)
                            {
                                // Month 3 and day 5 become "03" + "05" = "0305", the
                                // four-character form GetPlanRuleDic reads back. Missing either
                                // part stores "".
                                this.modelPlan.plan_rule = listMonth1[0].PadLeft(2, '0') + listDay1[0].PadLeft(2, '0');
                            }
                            else
                            {
                                this.modelPlan.plan_rule = "";
                            }
                        }
                        break;
                }

                // 判断是否有保存必要 && 判断是否有该计划
                var importInfoNow = this.modelPlan.GetImportInfo();
                // An existing plan is saved only when its GetImportInfo text differs from the
                // snapshot; a new plan is always saved. Otherwise the dialog just closes.
                if (this.importInfoBak != importInfoNow || string.IsNullOrWhiteSpace(this.modelPlan.plan_id))
                {
                    // 创建本地计划
                    var dbv3 = new CDBV3();
                    // State, creation time and plan_id are set first because the remote update,
                    // the local insert and the dictionary key all read them. New ids get the
                    // "pc_plan_" prefix.
                    if (string.IsNullOrWhiteSpace(this.modelPlan.plan_id))
                    {
                        this.modelPlan.state = (int)EMarkdownState.Normal;
                        this.modelPlan.create_timeEx = CMethod.GetDateTimeNow();
                        this.modelPlan.plan_id = CMethod.GetTimestampNewGuid("pc_plan_");
                        new CDBNetV3().UpdatePlan(new ModelPlanObj() { item = this.modelPlan, status = EUpdateStatus.Create });
                        dbv3.CreatePlan(this.modelPlan);
                        // The plan list window may not be open, so its collection is updated only
                        // when it exists; the shared collection is keyed by the new plan_id.
                        if (CState.fStart.wPlanList != null) CState.fStart.wPlanList.listBingObsPlan.Add(this.modelPlan);
                        CState.fStart.listBingObsPlan.Add(this.modelPlan.plan_id, this.modelPlan);
                    }
                    else
                    {
                        new CDBNetV3().UpdatePlan(new ModelPlanObj() { item = this.modelPlan, status = EUpdateStatus.Modify });
                        dbv3.ModifyPlan(this.modelPlan);
                        // Only name, rule and type are copied onto the cached instance held under
                        // the same id; other fields, tag_list included, are not copied here.
                        if (CState.fStart.listBingObsPlan.ContainsKey(this.modelPlan.plan_id))
                        {
                            var mplan = CState.fStart.listBingObsPlan[this.modelPlan.plan_id];
                            mplan.plan_name = this.modelPlan.plan_name;
                            mplan.plan_rule = this.modelPlan.plan_rule;
                            mplan.plan_type = this.modelPlan.plan_type;
                        }
                    }
                    // Runs after either branch, and only when something was saved: plan tasks are
                    // regenerated and the background data refresh is started.
                    dbv3.CreatePlanTask();
                    CState.fStart.StartBwData(false, false);
                }
                this.Close();
            }
        }

        #region 创建日期切换
        /// <summary>
        /// Each array is replaced whenever its grid is rebuilt and is not reset when the rule type
        /// changes, so after a switch it may still hold buttons no longer on screen.
        /// </summary>
        private uBorderTextBlock[] uArrayDate = null;
        /// <summary>
        /// Seven week toggles, Monday first, tags "1" to "7".
        /// </summary>
        private uBorderTextBlock[] uArrayWeek = null;
        /// <summary>
        /// Twelve month toggles with tags "1" to "12".
        /// </summary>
        private uBorderTextBlock[] uArrayMonth = null;

        /// <summary>
        /// 创建日
        /// </summary>
        private void CreateDay(int dayNum, List<int> listChecked, int flag = 0)
        {
            // Makes borderDate visible and fills wpDate with dayNum day buttons, replacing any
            // week or earlier day buttons. Flag 0 labels them with digits, any other flag with
            // GetDay lunar names, while Tag always holds the plain number.
            this.borderDate.Visibility = Visibility.Visible;
            this.borderDate.Padding = new Thickness(7, 8, 7, 8);
            this.wpDate.Children.Clear();
            this.uArrayDate = new uBorderTextBlock[dayNum];
            for (int i = 1; i <= dayNum; i++)
            {
                this.uArrayDate[i - 1] =
                    new uBorderTextBlock()
                    {
                        ViewType = 2,
                        CornerRadius = new CornerRadius(12),
                        MinHeight = 24,
                        MinWidth = 24,
                        Text = flag == 0 ? i.ToString() : GetDay(i),
                        FontSize = 12,
                        BorderThickness = new Thickness(1),
                        IsChecked = listChecked != null && listChecked.Contains(i),
                        IsCanClick = true,
                        Padding = new Thickness(0),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Margin = new Thickness(7, 7, 7, 7),
                        Tag = i.ToString()
                    };
                // For year plans a press on one day unchecks every other day, giving single
                // selection; for month plans the other days are left as they are.
                this.uArrayDate[i - 1].PreviewMouseLeftButtonDown += (s, e) =>
                {
                    if (this.modelPlan.plan_type == (int)EPlanType.Year || this.modelPlan.plan_type == (int)EPlanType.Year2)
                    {
                        for (int j = 0; j < this.uArrayDate.Length; j++)
                        {
                            if (this.uArrayDate[j] != s)
                            {
                                this.uArrayDate[j].IsChecked = false;
                            }
                        }
                    }
                };
                this.wpDate.Children.Add(this.uArrayDate[i - 1]);
            }
        }
        /// <summary>
        /// 创建周
        /// </summary>
        private void CreateWeek(List<int> listChecked)
        {
            // Week buttons share wpDate with the day buttons, so the panel is cleared first.
            this.borderDate.Visibility = Visibility.Visible;
            this.borderDate.Padding = new Thickness(7, 6, 7, 6);
            this.wpDate.Children.Clear();
            var dayString = new string[] { "周一", "周二", "周三", "周四", "周五", "周六", "周日" };
            // Language index 0 gets Chinese labels; any other index gets English day names.
            if (CState.clan.GetLanUsingIndex() != 0)
            {
                dayString = new string[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
            }
            this.uArrayWeek = new uBorderTextBlock[7];
            for (int i = 1; i <= 7; i++)
            {
                this.uArrayWeek[i - 1] =
                    new uBorderTextBlock()
                    {
                        ViewType = 1,
                        Text = dayString[i - 1],
                        FontSize = 12,
                        CornerRadius = new CornerRadius(10),
                        BorderThickness = new Thickness(1),
                        IsChecked = listChecked != null && listChecked.Contains(i),
                        IsCanClick = true,
                        Padding = new Thickness(0),
                        Margin = new Thickness(7, 6, 7, 6),
                        Tag = i.ToString(),
                        MinWidth = 52,
                        Height = 20
                    };
                this.wpDate.Children.Add(this.uArrayWeek[i - 1]);
            }
        }
        /// <summary>
        /// 创建月
        /// </summary>
        private void CreateMonth(Dictionary<int, List<int>> dicChecked, int flag = 0)
        {
            // Shows the month area and rebuilds twelve month buttons. Flag 0 labels them with
            // digits, any other flag with Chinese numerals, and the month unit suffix is added
            // only for language index 0.
            this.borderMonth.Visibility = Visibility.Visible;
            this.borderMonth.Padding = new Thickness(7, 8, 7, 8);
            this.wpMonth.Children.Clear();
            var monthString = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" };
            var monthStringLunar = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二" };
            this.uArrayMonth = new uBorderTextBlock[12];
            var unit = "月";
            if (CState.clan.GetLanUsingIndex() != 0)
            {
                unit = "";
            }
            for (int i = 1; i <= 12; i++)
            {
                this.uArrayMonth[i - 1] =
                    new uBorderTextBlock()
                    {
                        ViewType = 1,
                        CornerRadius = new CornerRadius(10),
                        Text = (flag == 0 ? monthString[i - 1] : monthStringLunar[i - 1]) + unit,
                        FontSize = 12,
                        BorderThickness = new Thickness(1),
                        IsChecked = dicChecked != null && dicChecked.ContainsKey(i),
                        IsCanClick = true,
                        Padding = new Thickness(0),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        MinWidth = 52,
                        Height = 20,
                        Margin = new Thickness(7, 6, 7, 6),
                        Tag = i.ToString()
                    };
                // Choosing a month unchecks the other months for year plans, then rebuilds the day
                // grid with nothing checked, so an earlier day choice is dropped.
                this.uArrayMonth[i - 1].PreviewMouseLeftButtonDown += (s, e) =>
                {
                    if (this.modelPlan.plan_type == (int)EPlanType.Year || this.modelPlan.plan_type == (int)EPlanType.Year2)
                    {
                        for (int j = 0; j < this.uArrayMonth.Length; j++)
                        {
                            if (this.uArrayMonth[j] != s)
                            {
                                this.uArrayMonth[j].IsChecked = false;
                            }
                        }
                    }
                    this.CreateDay(31, null, flag);
                };
                // 继续判断是否有需要加载的
                if (dicChecked != null && dicChecked.Count > 0)
                {
                    // Flattens the stored days of all months into one list, e.g. {3: [5], 4: [10]}
                    // gives [5, 10], and builds the day grid with those checked. This sits inside
                    // the month loop, so the grid is rebuilt on each pass with the same result.
                    // With no stored rule the day panel is emptied instead.
                    var listChecked = dicChecked.SelectMany(item => item.Value, (item, item2) => item2).ToList();
                    this.CreateDay(31, listChecked, flag);
                }
                else
                {
                    this.wpDate.Children.Clear();
                }
                this.wpMonth.Children.Add(this.uArrayMonth[i - 1]);
            }
        }
        #endregion

        #region 重新解析数据 plan_rule
        /// <summary>
        /// 获取已选择的值
        /// </summary>
        /// <returns></returns>
        private List<int> GetPlanRuleInt()
        {
            // Keeps every comma-separated item that parses as an int and skips empty or
            // non-numeric ones. For example "1,x,,3" gives [1, 3], and a null rule gives an empty
            // list.
            var listChecked = new List<int>();
            if (this.modelPlan.plan_rule != null)
            {
                var planRuleString = this.modelPlan.plan_rule.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in planRuleString)
                {
                    int output;
                    if (int.TryParse(item, out output))
                    {
                        listChecked.Add(output);
                    }
                }
            }
            return listChecked;
        }
        /// <summary>
        /// Reads MMDD items, keeping only four-character items whose two halves both parse, grouped
        /// by month. For example "0305,0310,1201" gives {3: [5, 10], 12: [1]}; items of other
        /// lengths are ignored.
        /// </summary>
        private Dictionary<int, List<int>> GetPlanRuleDic()
        {
            var dicChecked = new Dictionary<int, List<int>>();
            if (this.modelPlan.plan_rule != null)
            {
                var planRuleString = this.modelPlan.plan_rule.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in planRuleString)
                {
                    if (item.Length == 4)
                    {
                        var strMonth = item.Substring(0, 2);
                        var strDay = item.Substring(2, 2);
                        int month;
                        int day;
                        if (int.TryParse(strMonth, out month) && int.TryParse(strDay, out day))
                        {
                            if (!dicChecked.ContainsKey(month))
                            {
                                dicChecked.Add(month, new List<int>() { day });
                            }
                            else
                            {
                                dicChecked[month].Add(day);
                            }
                        }
                    }
                }
            }
            return dicChecked;
        }
        #endregion

        #region 切换规则点击
        /// <summary>
        /// 切换计划规则
        /// </summary>
        private void myChkClick(object sender, MouseButtonEventArgs e)
        {
            // myChks lists all four rule checkboxes so the loop at the end can uncheck every one
            // except the clicked box.
            var myChks = new myCheckBox[] { this.mychkDay, this.mychkWeek, this.mychkMon, this.mychkYear };
            var chk = sender as myCheckBox;
            if (chk == null) return;

            // Each branch acts only when the clicked box was unchecked. Clicking the box already
            // on changes nothing, because the final loop clears only the others.
            if (this.mychkDay == chk && chk.IsChecked == false)
            {
                chk.IsChecked = !chk.IsChecked;

                modelPlan.plan_type = (int)EPlanType.Day;
                this.borderDate.Visibility = Visibility.Collapsed;
                this.borderMonth.Visibility = Visibility.Collapsed;
                // uYear1 is cleared so that a later switch back to yearly passes the uYear1 test
                // in uYear_PreviewMouseLeftButtonDown and rebuilds the month grid.
                this.uYear1.IsChecked = false;
                this.wpDate.Children.Clear();
            }
            else if (this.mychkWeek == chk && chk.IsChecked == false)
            {
                chk.IsChecked = !chk.IsChecked;

                modelPlan.plan_type = (int)EPlanType.Week;
                this.borderMonth.Visibility = Visibility.Collapsed;
                this.uYear1.IsChecked = false;
                this.CreateWeek(null);
            }
            else if (this.mychkMon == chk && chk.IsChecked == false)
            {
                chk.IsChecked = !chk.IsChecked;
                modelPlan.plan_type = (int)EPlanType.Month;
                this.borderMonth.Visibility = Visibility.Collapsed;
                this.uYear1.IsChecked = false;
                this.CreateDay(31, null);
            }
            else if (this.mychkYear == chk && chk.IsChecked == false)
            {
                // Yearly does not set plan_type here. It hands off to the year option handler with
                // uYear1 as sender, which sets Year and builds digit-labelled month buttons. e is
                // passed as null, and that handler never reads it.
                chk.IsChecked = !chk.IsChecked;
                this.borderMonth.Visibility = Visibility.Visible;
                this.uYear_PreviewMouseLeftButtonDown(this.uYear1, null);
            }

            // resetting
            foreach (var item in myChks)
            {
                if (item != chk)
                    item.IsChecked = false;
            }
        }

        private void uYear_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each option acts only when it was not already selected. Picking it sets plan_type,
            // flips the two options and builds a month grid with nothing checked: digits for Year,
            // Chinese numerals (flag 1) for Year2.
            if (sender == this.uYear1 && this.uYear1.IsChecked == false)
            {
                modelPlan.plan_type = (int)EPlanType.Year;
                this.uYear1.IsChecked = true;
                this.uYear2.IsChecked = false;
                this.CreateMonth(null);
            }
            else if (sender == this.uYear2 && this.uYear2.IsChecked == false)
            {
                modelPlan.plan_type = (int)EPlanType.Year2;
                this.uYear1.IsChecked = false;
                this.uYear2.IsChecked = true;
                this.CreateMonth(null, 1);
            }
            // Every day button still referenced is unchecked; even clicking the option already
            // selected, which rebuilds nothing, clears the day selection.
            if (this.uArrayDate != null)
            {
                foreach (var item in this.uArrayDate)
                {
                    item.IsChecked = false;
                }
            }
        }
        #endregion

        // 转日期
        public static string GetDay(int iDay)
        {
            // Builds a lunar day name from a prefix for the tens part and a digit; for example 1
            // gives 初一, 10 gives 初十, 15 gives 十五 and 21 gives 廿一.
            string str = "初十廿三";
            string strNumber = "一二三四五六七八九十";
            string res;
            // 20 and 30 are special-cased because the general rule below would give 十十 for 20 and
            // 廿十 for 30.
            if (iDay == 20)
            {
                return "二十";
            }

            if (iDay == 30)
            {
                return "三十";
            }
            // (iDay - 1) / 10 picks the prefix and (iDay - 1) % 10 the digit. Inputs outside 1 to
            // 40 give an index out of range, and Substring throws.
            res = str.Substring((iDay - 1) / 10, 1);
            res += strNumber.Substring((iDay - 1) % 10, 1);

            return res;
        }
    }
}
