/*
 * Selectable button control that shows text and two price labels, and marks selection by showing
 * or hiding the gridChecked overlay.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorroRix
{
    /// <summary>
    /// myCheckButton.xaml 的交互逻辑
    /// </summary>
    public partial class myCheckButton : UserControl
    {
        private bool isChecked;
        private string text;
        private string price;
        private string realPrice;
        public myCheckButton()
        {
            InitializeComponent();
            // Applies the false default so the overlay starts hidden.
            this.IsChecked = isChecked;
            // The overlay brush is set once here. IsChecked then only toggles Visibility, and
            // Hidden keeps the overlay's layout space.
            this.gridChecked.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.ButtonChecked);

        }
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                this.gridChecked.Visibility = isChecked ? Visibility.Visible : Visibility.Hidden;
            }
        }
        public string Text
        {
            get { return text; }
            set { text = value; tb.Text = text; }
        }
        public string Price
        {
            get { return price; }
            set { price = value; tbPrice.Text = price; }
        }
        public string RealPrice
        {
            get { return realPrice; }
            set { realPrice = value; tbRealPrice.Text = realPrice; }
        }
    }
}
