/*
 * Bordered login row that also shows a binding status. When SetInfo runs, the status text is
 * chosen from two localized strings through the shared language lookup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// uLoginItemBing.xaml 的交互逻辑
    /// </summary>
    public partial class uLoginItemBing : Border
    {
        public uLoginItemBing()
        {
            InitializeComponent();
        }

        public void SetInfo(Brush left, string text, bool isBinding)
        {
            gridLeft.Background = left;
            tb.Text = text;
            IsBinding = isBinding;
            tbStatus.Text = IsBinding ? CState.clan.GetLanFromEnum(EMulLanguage.txtBindingDone) : CState.clan.GetLanFromEnum(EMulLanguage.txtBindingNone);
        }

        /// <summary>
        /// Setting this directly does not refresh tbStatus; only SetInfo rewrites the status text
        /// from the flag.
        /// </summary>
        public bool IsBinding { get; set; }
    }
}
