using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// A dialog's title bar: the title, and add, confirm and close buttons, each shown only when
    /// the window handles its event. A press on a button is taken here, before the window's own
    /// handler (which drags the window) sees it.
    /// </summary>
    public partial class uHeader : UserControl
    {
        public event RoutedEventHandler Add;
        public event RoutedEventHandler Confirm;
        public event RoutedEventHandler CloseEx;

        public uHeader()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return tbTitle.Text; }
            set { tbTitle.Text = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btnAdd.Visibility = Add != null ? Visibility.Visible : Visibility.Collapsed;
            btnConfirm.Visibility = Confirm != null ? Visibility.Visible : Visibility.Collapsed;
            btnClose.Visibility = CloseEx != null ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            RoutedEventHandler handler = e.OriginalSource == btnAdd ? Add : e.OriginalSource == btnConfirm ? Confirm : e.OriginalSource == btnClose ? CloseEx : null;
            if (handler != null)
            {
                e.Handled = true;
                handler(this, new RoutedEventArgs());
                return;
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
