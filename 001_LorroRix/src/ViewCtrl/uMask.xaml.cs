/*
 * Dismissible help overlay. Setting MaskType fills the text block with one of five built-in help
 * texts. A left click on the text hides the overlay and writes 1 to that type's ini key, and for
 * types 1 and 2 it also asks the start window to refresh its masks. Text can be set directly as
 * well, but a later MaskType change overwrites it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// uMask.xaml 的交互逻辑
    /// </summary>
    public partial class uMask : UserControl
    {
        public uMask()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Reads and writes the text block directly, with no backing field.
        /// </summary>
        public string Text
        {
            get { return tbContent.Text; }
            set { tbContent.Text = value; }
        }

        /// <summary>
        /// Hiding uses Hidden rather than Collapsed, so the overlay keeps its layout space; the
        /// getter is true only for Visible.
        /// </summary>
        public bool IsView
        {
            get { return this.Visibility == System.Windows.Visibility.Visible; }
            set
            {
                this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Registered with no default value, so the int default 0 applies and the callback does not
        /// run until a different value is set.
        /// </summary>
        public static readonly DependencyProperty MaskTypeProperty =
            DependencyProperty.Register("MaskType", typeof(int), typeof(uMask), new PropertyMetadata(new PropertyChangedCallback(MaskTypePropertyChangedCallback)));
        public int MaskType
        {
            set { this.SetValue(MaskTypeProperty, value); }
            get { return (int)this.GetValue(MaskTypeProperty); }
        }
        private static void MaskTypePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            uMask ctrl = sender as uMask;
            if (ctrl != null)
            {
                // Values 1 to 5 each pick a bulleted help text; any other value leaves the current
                // text as it is.
                switch (Convert.ToInt32(e.NewValue))
                {
                    case 1:
                        ctrl.tbContent.Text = "● 点击空白区域，新建任务\n● 鼠标双击任务，完成任务\n● 点击任务内容，编辑对应任务\n● 编辑状态下，鼠标点击空白，保存编辑\n● 鼠标按住任务前面的圆点，可拖动任务进行排序\n● 点击看板标签 / Done，可切换到对应页面\n● 看板个性化设置请访问【设置】【看板】";
                        break;
                    case 2:
                        ctrl.tbContent.Text = "● 这里显示所有已经完成的任务，按任务的完成时间聚合、排序\n● 已完成的任务，无法编辑\n● 鼠标双击任务，将任务还原到看板";
                        break;
                    case 3:
                        ctrl.tbContent.Text = "● 点击空白区域，新建标签\n● 点击标签内容，编辑标签\n● 编辑状态下，点击空白区域将保存修改\n● 够买同步服务后，标签会同步其它端";
                        break;
                    case 4:
                        ctrl.tbContent.Text = "● 看板：每个看板可用标签设置独立的任务过滤规则，一个任务可以显示在多个看板上\n● 点击空白区域，新建看板\n● 点击看板名字，编辑对应看板\n● 编辑看板可修改看板的显示模式，透明度等\n● 够买同步服务后，看板会同步其它端";
                        break;
                    case 5:
                        ctrl.tbContent.Text = "● 计划：将根据设置的规则，在启动应用后，自动创建和计划内容相同的任务\n● 周计划，月计划可以选择每周、每月中的多天触发计划\n● 计划也可以设置标签，在触发计划生成任务时，任务也会有计划同样的标签\n● 点击空白区域，新建计划";
                        break;
                }
            }
        }

        /// <summary>
        /// Hides the overlay first, then writes 1 under the ini key for the current type; a
        /// MaskType outside 1 to 5 only hides and writes nothing.
        /// </summary>
        private void uBorderTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsView = false;
            switch(MaskType)
            {
                case 1://任务文档
                    CState.ini.IniWriteInt(CString.iniSection, CString.iniMask1, 1);
                    CState.fStart.RefreshMask();
                    break;
                case 2:
                    CState.ini.IniWriteInt(CString.iniSection, CString.iniMask2, 1);
                    CState.fStart.RefreshMask();
                    break;
                case 3:
                    CState.ini.IniWriteInt(CString.iniSection, CString.iniMask3, 1);
                    IsView = false;
                    break;
                case 4:
                    CState.ini.IniWriteInt(CString.iniSection, CString.iniMask4, 1);
                    IsView = false;
                    break;
                case 5:
                    CState.ini.IniWriteInt(CString.iniSection, CString.iniMask5, 1);
                    IsView = false;
                    break;
            }
        }
    }
}
