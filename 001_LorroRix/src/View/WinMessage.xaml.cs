using System.Windows;

namespace LorroRix.View
{
    /// <summary>
    /// A message to the user, shown with ShowDialog until closed.
    /// </summary>
    public partial class WinMessage : Window
    {
        public WinMessage(string message)
        {
            InitializeComponent();
            uh.Title = CState.clan.GetLanFromEnum(EMulLanguage.tip);
            tbMessage.Text = message;
        }

        private void uHeader_CloseEx(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
