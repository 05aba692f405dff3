/*
 * Check box control drawn as an image in grid beside text in tb. Each public property keeps a
 * backing field and pushes the value straight into the XAML element, so the setters only work
 * after InitializeComponent. IsChecked swaps the grid background between two resource bitmaps
 * converted by CvtBmpToBsh. The mFontSize and mMarginLeft dependency properties let XAML set size
 * and indent, and their static callbacks forward the new value to the same elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LorroRix
{
    /// <summary>
    /// myCheckBox.xaml 的交互逻辑
    /// </summary>
    public partial class myCheckBox : UserControl
    {

        /// <summary>
        /// Registered with only a change callback; the callback runs when the value changes, not at
        /// registration.
        /// </summary>
        public static readonly DependencyProperty mFontSizeProperty = DependencyProperty.Register("mFontSize", typeof(int), typeof(myCheckBox), new PropertyMetadata(new PropertyChangedCallback(mFontSizePropertyChangedCallback)));
        public static readonly DependencyProperty mMarginLeftProperty = DependencyProperty.Register("mMarginLeft", typeof(int), typeof(myCheckBox), new PropertyMetadata(new PropertyChangedCallback(mMarginLeftPropertyChangedCallback)));


        private bool isChecked;
        private int myFontSize;
        private Brush myBackground;
        private string text;
        private Brush myForeground = Brushes.White;

        /// <summary>
        /// Light green, RGB 108, 232, 114. IsChecked never switches to it; only the
        /// MyForegroundChecked setter applies it.
        /// </summary>
        private Brush myForegroundChecked = new SolidColorBrush(System.Windows.Media.Color.FromRgb(108, 232, 114));
        public myCheckBox()
        {
            InitializeComponent();
            // Runs the setters with the field defaults so the unchecked image, size 20 and white
            // text reach grid and tb. These lines must stay after InitializeComponent, which
            // creates those elements.
            this.IsChecked = isChecked;
            this.MyFontSize = 20;
            this.MyForeground = myForeground;


        }
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                // A fresh brush is built on every set, even when the value is unchanged.
                grid.Background = CvtBmpToBsh(isChecked ? LorroRix.Properties.Resources.Nchecked : LorroRix.Properties.Resources.Nnocheck);

            }
        }
        public int MyFontSize
        {
            get { return myFontSize; }
            // Only the text size changes here; the mFontSize callback also resizes grid.
            set { myFontSize = value; tb.FontSize = myFontSize; }
        }
        public Brush MyBackground
        {
            get { return myBackground; }
            set { myBackground = value; tb.Background = myBackground; }
        }
        public Brush MyForeground
        {
            get { return myForeground; }
            set { myForeground = value; tb.Foreground = myForeground; }
        }
        public Brush MyForegroundChecked
        {
            get { return myForegroundChecked; }
            // Applying this overwrites whatever MyForeground set, whether or not the box is
            // checked.
            set { myForegroundChecked = value; tb.Foreground = myForegroundChecked; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; tb.Text = text; }
        }

        /// <summary>
        /// DeleteObject frees the GDI bitmap handle that GetHbitmap allocates, which WPF does not
        /// free.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts a GDI bitmap into a WPF ImageBrush. The passed bitmap is disposed on success,
        /// so callers must not use it afterwards. Any exception gives null instead of a brush.
        /// The GDI handle made for the conversion is deleted once the copy is taken.
        /// </summary>
        public static Brush CvtBmpToBsh(System.Drawing.Bitmap bitmap)
        {
            try
            {
                IntPtr hBitmap = bitmap.GetHbitmap();
                System.Windows.Media.Imaging.BitmapSource b = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                DeleteObject(hBitmap);
                bitmap.Dispose();
                return new ImageBrush(b);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The windows that hold the box set IsChecked themselves, so a press changes nothing here.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Sets the same left margin as mMarginLeft but bypasses the dependency property, so
        /// mMarginLeft keeps its previous value.
        /// </summary>
        public void SetMarginLeft(int left)
        {
            tb.Margin = new System.Windows.Thickness(left, 0, 0, 0);
        }
        /// <summary>
        /// 依赖属性:字体大小
        /// </summary>
        public int mFontSize { get { return (int)GetValue(mFontSizeProperty); } set { SetValue(mFontSizeProperty, value); } }
        /// <summary>
        /// 依赖属性的回调函数,当mFontSize这个依赖属性改变时就会被调用
        /// </summary>
        private static void mFontSizePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared, so the sender is cast back; a sender that is not
            // a myCheckBox is ignored.
            myCheckBox self = sender as myCheckBox;
            if (self != null)
            {
                int value = Convert.ToInt32(e.NewValue);
                self.MyFontSize = value;
                // The check image square follows the font size: mFontSize 16 gives text size 16
                // and a 16 by 16 grid.
                self.grid.Width = value;
                self.grid.Height = value;
            }
        }
        /// <summary>
        /// 依赖属性:文本左边界距离
        /// </summary>
        public int mMarginLeft { get { return (int)GetValue(mMarginLeftProperty); } set { SetValue(mMarginLeftProperty, value); } }
        /// <summary>
        /// 依赖属性的回调函数,当mMarginLeft这个依赖属性改变时就会被调用
        /// </summary>
        private static void mMarginLeftPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            myCheckBox self = sender as myCheckBox;
            if (self != null)
            {
                int value = Convert.ToInt32(e.NewValue);
                // Only the left side is set; the top, right and bottom margins become 0.
                self.tb.Margin = new System.Windows.Thickness(value, 0, 0, 0);
            }
        }

    }
}
