/*
 * Bordered login row: SetInfo paints the left grid with the given brush and writes the caption
 * into the text block.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// uLoginItem.xaml 的交互逻辑
    /// </summary>
    public partial class uLoginItem : Border
    {
        public uLoginItem()
        {
            InitializeComponent();
        }

        public void SetInfo(Brush left, string text)
        {
            gridLeft.Background = left;
            tb.Text = text;
        }
    }
}
