/*
 * Price option tile showing a label, a price, a real price and an optional limited-purchase badge;
 * IsChecked switches between a filled style and an outlined style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// uPrice.xaml 的交互逻辑
    /// </summary>
    public partial class uPrice : UserControl
    {
        public uPrice()
        {
            InitializeComponent();
            // Field initializers run before the constructor body, so this applies the unchecked
            // style (false) once the named elements exist after InitializeComponent.
            IsChecked = isChecked;
            gridLimitedPur.Background = CState.CvtBmpToBsh(Properties.Resources.LimitedPur);
        }
        private bool isChecked = false;
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                // The checked style drops the border to zero thickness and fills it with the
                // sBrushCommon resource; FindResource throws if that key cannot be found.
                if (isChecked)
                {
                    border.BorderThickness = new Thickness(0);
                    border.Background = this.FindResource("sBrushCommon") as Brush;
                    tbRealPrice.Foreground = Brushes.White;
                }
                else
                {
                    // The unchecked style restores a 1-pixel white outline on a transparent fill
                    // and colours the real price with the fixed RGB 255,136,8.
                    border.BorderThickness = new Thickness(1);
                    border.BorderBrush = Brushes.White;
                    border.Background = Brushes.Transparent;
                    tbRealPrice.Foreground = new SolidColorBrush(Color.FromRgb(255, 136, 8));
                }
            }
        }

        private bool isLimitedPur = false;
        public bool IsLimitedPur
        {
            get { return isLimitedPur; }
            set
            {
                isLimitedPur = value;
                // Collapsed, not Hidden, so the badge frees its layout space when off.
                gridLimitedPur.Visibility = isLimitedPur ? Visibility.Visible : Visibility.Collapsed;
            }
        }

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
        private string price;
        public string Price
        {
            get { return price; }
            set
            {
                price = value;
                tbPrice.Text = price;
            }
        }
        
        private string realPrice;
        public string RealPrice
        {
            get { return realPrice; }
            set
            {
                realPrice = value;
                tbRealPrice.Text = realPrice;
            }
        }
    }
}
