/*
 * Icon control whose IconIndex selects the grid background: 0 loads Nhistory and 1 loads Ndone2.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorroRix
{
    /// <summary>
    /// myGrid.xaml 的交互逻辑
    /// </summary>
    public partial class myGrid : UserControl
    {
        private int iconIndex;
        public int IconIndex
        {
            get { return iconIndex; }
            set
            {
                iconIndex = value;

                // Any other index is stored but leaves the background as it was. Nothing is drawn
                // until IconIndex is first set, and each set loads a new brush.
                switch (IconIndex)
                {
                    case 0:
                        this.grid.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nhistory);
                        break;
                    case 1:
                        this.grid.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Ndone2);
                        break;

                }
            }
        }
        public myGrid()
        {
            InitializeComponent();

        }
    }
}
