/*
 * A list line whose Text and IcoText dependency properties are copied into the txt box and the
 * tbIco text block by change callbacks. Its inner controls' events are passed on as its own six
 * events. Raise hands each window handler this control as sender with the original event
 * arguments, and drops the event when nothing is attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// A line of a list: a round icon with a short text, the item's text, and a delete button.
    /// Each part tells the window through its own event.
    /// </summary>
    public partial class uTextBoxWithIco : UserControl
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting Text to the value it already
        /// holds leaves txt as the user last typed it.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(uTextBoxWithIco),
            new PropertyMetadata((d, e) => ((uTextBoxWithIco)d).txt.Text = (string)e.NewValue));
        public static readonly DependencyProperty IcoTextProperty = DependencyProperty.Register("IcoText", typeof(string), typeof(uTextBoxWithIco),
            new PropertyMetadata((d, e) => ((uTextBoxWithIco)d).tbIco.Text = (string)e.NewValue));

        public event RoutedEventHandler TxtGotFocus;
        public event RoutedEventHandler TxtLostFocus;
        public event RoutedEventHandler TxtTextChanged;
        public event RoutedEventHandler TxtKeyDown;
        public event RoutedEventHandler DelEventEx;
        public event RoutedEventHandler EditEvent;

        public uTextBoxWithIco()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string IcoText
        {
            get { return (string)GetValue(IcoTextProperty); }
            set { SetValue(IcoTextProperty, value); }
        }

        /// <summary>
        /// The same args object goes on, so OriginalSource still names the inner element and a
        /// handler that sets Handled marks the original event.
        /// </summary>
        private void Raise(RoutedEventHandler handler, RoutedEventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }

        private void txt_GotFocus(object sender, RoutedEventArgs e) { Raise(TxtGotFocus, e); }
        private void txt_LostFocus(object sender, RoutedEventArgs e) { Raise(TxtLostFocus, e); }
        private void txt_TextChanged(object sender, TextChangedEventArgs e) { Raise(TxtTextChanged, e); }
        private void txt_KeyDown(object sender, KeyEventArgs e) { Raise(TxtKeyDown, e); }
        private void btnDel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { Raise(DelEventEx, e); }
        private void bdIco_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { Raise(EditEvent, e); }
    }
}
