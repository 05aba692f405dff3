/*
 * Navigation entry: Text mirrors into its text block, and TypeValue picks an icon bitmap,
 * converted to a brush, as the background of the icon grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// uNavigationRight.xaml 的交互逻辑
    /// </summary>
    public partial class uNavigationRight : UserControl
    {
        public uNavigationRight()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter returns this field, not tb.Text, so it is null until Text is first set.
        /// </summary>
        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                tb.Text = text;
            }
        }

        /// <summary>
        /// Starts at 0, but the icon for code 0 is not applied until the setter runs.
        /// </summary>
        private int typeValue;
        public int TypeValue
        {
            get { return typeValue; }
            set
            {
                typeValue = value;
                // Codes 0 to 5 each map to one resource icon; any other code is still stored but
                // leaves the previous background in place.
                switch (value)
                {
                    case 0://标签
                        gIcon.Background = CState.CvtBmpToBsh(Properties.Resources.icon_tag);
                        break;
                    case 1://看板
                        gIcon.Background = CState.CvtBmpToBsh(Properties.Resources.icon_board);
                        break;
                    case 2://计划
                        gIcon.Background = CState.CvtBmpToBsh(Properties.Resources.icon_repeat);
                        break;
                    case 3://设置
                        gIcon.Background = CState.CvtBmpToBsh(Properties.Resources.icon_set);
                        break;
                    case 4:
                        gIcon.Background = CState.CvtBmpToBsh(Properties.Resources.icon_cash);
                        break;
                    case 5:
                        gIcon.Background = CState.CvtBmpToBsh(Properties.Resources.icon_exchangevip);
                        break;
                }
            }
        }
    }
}
