using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OtherPro.ViewCtr
{
    /// <summary>
    /// A rounded text chip that can be checked: a tag, a weekday, a day or a month to choose.
    /// With IsCanClick a click toggles it, after the handlers that the window attached to its
    /// preview event have run.
    /// </summary>
    public partial class uBorderTextBlock : UserControl
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(uBorderTextBlock));

        public event RoutedEventHandler IsCheckedChange;

        private bool isChecked;
        private Brush brushCheckedBkg;

        public uBorderTextBlock()
        {
            InitializeComponent();
            Refresh();
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public string Text
        {
            get { return tb.Text; }
            set { tb.Text = value; }
        }

        public bool IsCanClick { get; set; }

        /// <summary>
        /// 0 a tag; 1 a weekday or month and 2 a day of a plan's rule, which show their border
        /// while unchecked.
        /// </summary>
        public int ViewType { get; set; }

        public Brush BrushCheckedBkg
        {
            get { return brushCheckedBkg ?? (Brush)TryFindResource("sBrushCommon"); }
            set
            {
                brushCheckedBkg = value;
                Refresh();
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                bool changed = isChecked != value;
                isChecked = value;
                Refresh();
                if (changed && IsCheckedChange != null)
                    IsCheckedChange(this, new RoutedEventArgs());
            }
        }

        private void Refresh()
        {
            Background = isChecked ? BrushCheckedBkg : ViewType == 0 ? new SolidColorBrush(Color.FromRgb(238, 238, 238)) : Brushes.White;
            Foreground = isChecked ? Brushes.White : Brushes.DimGray;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (IsCanClick && IsEnabled)
                IsChecked = !IsChecked;
        }
    }
}
