/*
 * A window lists the plans held in CState.fStart's plan dictionary and opens one WinPlanSetting
 * editor beside itself to add or edit a plan. On load it has fStart compare and reload its plans,
 * then rebuilds its own sorted collection and rebinds the list view. Deleting a plan marks it
 * deleted, takes it out of both this collection and fStart's dictionary, then updates the network
 * store and deletes it from the local store. Every path that opens an editor first closes the one
 * in wChild, so only one is open at a time. Closing this window also closes that editor and clears
 * fStart's reference to the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using LorroRix.Model;
using LorroRix.EnumClass;
using LorroRix.ViewCtrl;
using LorroRix.Base;

namespace LorroRix.View
{
	/// <summary>
	/// WinPlanList.xaml 的交互逻辑
	/// </summary>
	public partial class WinPlanList : Window
	{
		/// <summary>
		/// Local store, used both for the per-plan check in RefreshBinding and for local deletion.
		/// </summary>
		private CDBV3 operateDBLoc = new CDBV3();
		private CDBNetV3 operateDBNet = new CDBNetV3();
		/// <summary>
		/// RefreshBinding replaces this with a new instance, so any reference taken before a
		/// refresh still points at the old collection.
		/// </summary>
		public SortableObservableCollection<ModelPlan> listBingObsPlan = new SortableObservableCollection<ModelPlan>();
        /// <summary>
        /// Holds the single editor window currently shown; it is null until the first editor is
        /// opened.
        /// </summary>
        public Window wChild = null; 
        public WinPlanList()
		{
			this.InitializeComponent();

			// 绑定多语言
			uh.Title = CState.clan.GetLanFromEnum(EMulLanguage.strPlan);

            // 激活窗口 置顶
            this.Activated += new EventHandler(delegate(object o, EventArgs e1)
            {
                // The window stays on top only while it is active, so it no longer covers other
                // windows once the user switches away.
                this.Topmost = true;
            });
            // 弹回桌面 取消置顶
            this.Deactivated += new EventHandler(delegate(object o, EventArgs e1)
            {
                this.Topmost = false;
            });

            // 首次使用时引导
            if (CState.ini.IniReadInt(CString.iniSection, CString.iniMask5, 0) == 0)
            {
                // A missing key reads as the default 0, so the guide mask also shows on a first
                // run with no ini entry.
                uMask.IsView = true;
            }
		}

        private void Win_Loaded(object sender, RoutedEventArgs e)
        {
            // Compare and reload must run before RefreshBinding, because RefreshBinding copies
            // fStart.listBingObsPlan as it is at that moment.
            CState.fStart.CompareData_TPlan();
            CState.fStart.ReLoadPlan();

            this.RefreshBinding();
        }

        public void RefreshBinding()
        {
            // The source is keyed by plan_id, so only the values are taken, in ascending
            // create_timeEx order (oldest first).
            this.listBingObsPlan = new SortableObservableCollection<ModelPlan>(from item in CState.fStart.listBingObsPlan
                                                                               orderby item.Value.create_timeEx
                                                                               select item.Value);

            // 同步计划任务：日任务、月任务、年任务
            foreach (ModelPlan plan in listBingObsPlan)
            {
                // This runs over the freshly built collection, so every plan about to be shown is
                // checked once per refresh.
                this.operateDBLoc.GetIsPlanNeedCreateList(plan);
            }

            // Clearing ItemsSource first makes the list drop its old items before the new
            // collection is bound.
            this.listViewToDo.ItemsSource = null;
            this.listViewToDo.ItemsSource = this.listBingObsPlan;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Lets fStart know the window is gone, so it does not keep using a closed window.
            CState.fStart.wPlanList = null;

            // 窗口关闭时，关闭其后附带的子窗口
            try
            {
                if (this.wChild != null)
                {
                    // Close errors are ignored, so closing this window cannot fail because of the
                    // child.
                    this.wChild.Close();
                }
            }
            catch (Exception) { }
        }

        private void uHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer down, so that case is ignored.
                this.DragMove();
            }
            catch (Exception) { }
        }

        private void uHeader_CloseEx(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void uHeader_Add(object sender, RoutedEventArgs e)
        {
            this.AddNewItem();
        }

        private void gridClick_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.AddNewItem();
        }

        private void listViewToDo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on the list's empty area, where the source is the ScrollViewer and not
            // an item, starts a new plan; marking it handled stops the list from processing it
            // further.
            if (e.OriginalSource.GetType() == typeof(ScrollViewer))
            {
                this.AddNewItem();

                e.Handled = true;
            }
        }

        private void txtToDo_EditEvent(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = null;
            try
            {
                // Walks up the visual tree from the button to find the ListBoxItem whose content
                // is the plan.
                for (DependencyObject obj = sender as DependencyObject; obj != null; obj = VisualTreeHelper.GetParent(obj))
                {
                    item = obj as ListBoxItem;
                    if (item != null)
                    {
                        ModelPlan model = item.Content as ModelPlan;
                        if (model != null)
                        {
                            try
                            {
                                if (this.wChild != null)
                                {
                                    this.wChild.Close();
                                }
                            }
                            catch (Exception) { }

                            // Places the editor 2 pixels to the right of this window, top edges
                            // aligned.
                            this.wChild = new WinPlanSetting(model);
                            this.wChild.Left = this.Left + this.Width + 2;
                            this.wChild.Top = this.Top;
                            this.wChild.Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog.Write("btnOperateHandle", ex);
            }
        }

        private void uTextBoxWithIco_DelEventEx(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = null;
            try
            {
                for (DependencyObject obj = sender as DependencyObject; obj != null; obj = VisualTreeHelper.GetParent(obj))
                {
                    item = obj as ListBoxItem;
                    if (item != null)
                    {
                        ModelPlan model = item.Content as ModelPlan;
                        if (model != null)
                        {
                            // 修改状态 且 存预备 以待上传
                            model.state = (int)EPlan.Del;
                            // State and modify time are set before the uploads below, so both
                            // stores receive the deleted state.
                            model.modify_timeEx = CMethod.GetDateTimeNow();

                            this.listBingObsPlan.Remove(model);

                            // The dictionary is keyed by plan_id, so the entry is removed only
                            // when that key exists.
                            if (CState.fStart.listBingObsPlan.ContainsKey(model.plan_id))
                            {
                                CState.fStart.listBingObsPlan.Remove(model.plan_id);
                                this.listBingObsPlan.Remove(model);
                            }

                            // The network update is sent with the Del status first, then the plan
                            // is removed from the local store.
                            this.operateDBNet.UpdatePlan(model, EUpdateStatus.Del);
                            this.operateDBLoc.DeletePlan(model, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog.Write("btnOperateHandle", ex);
            }
        }

        private void AddNewItem()
        {
            try
            {
                if (this.wChild != null)
                {
                    this.wChild.Close();
                }
            }
            catch (Exception) { }

            // A new plan starts as a day-type plan; its other fields keep their defaults until
            // edited.
            this.wChild = new WinPlanSetting(new ModelPlan() { plan_type = (int)EPlanType.Day });
            this.wChild.Left = this.Left + this.Width + 2;
            this.wChild.Top = this.Top;
            this.wChild.Show();
        }

        private void uTextBoxWithIco_TxtGotFocus(object sender, RoutedEventArgs e)
        {
            // Focus moves to tbFocus so the text box does not stay in edit mode while the plan is
            // edited in the side window.
            this.tbFocus.Focus();

            uTextBoxWithIco uTBox = sender as uTextBoxWithIco;
            // If the text box has no enclosing ListBoxItem, or the item holds no plan, no editor
            // opens.
            ListBoxItem item = CMethodWin.GetParent<uTextBoxWithIco, ListBoxItem>(uTBox);
            if (item != null)
            {
                ModelPlan model = item.Content as ModelPlan;
                if (model != null)
                {
                    try
                    {
                        if (this.wChild != null)
                        {
                            this.wChild.Close();
                        }
                    }
                    catch (Exception) { }

                    this.wChild = new WinPlanSetting(model);
                    this.wChild.Left = this.Left + this.Width + 2;
                    this.wChild.Top = this.Top;
                    this.wChild.Show();
                }
            }
        }

        private void borderItemClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void btnOperateHandle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void uTextBoxWithIco_TxtTextChanged(object sender, RoutedEventArgs e)
        {
        }

        private void uTextBoxWithIco_TxtLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void uTextBoxWithIco_TxtKeyDown(object sender, RoutedEventArgs e)
        {
        }
    }
}
