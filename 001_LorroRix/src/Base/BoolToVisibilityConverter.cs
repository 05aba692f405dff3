/*
 * Converts a bool binding value to a WPF Visibility and back. True or null shows the element, and
 * false hides it. CollapseWhenInvisible picks how false hides: Collapsed frees the layout space,
 * while Hidden keeps it. The parameterless constructor sets it to true.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LorroRix.Base
{
    // 类型转换器。
    // 用于在界面参数和逻辑参数之间决定参数类型
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        public BoolToVisibilityConverter()
            : this(true)
        {
        }

        public BoolToVisibilityConverter(bool collapsewhenInvisible)
        {
            CollapseWhenInvisible = collapsewhenInvisible;
        }

        public bool CollapseWhenInvisible { get; set; }

        /// <summary>
        /// The Visibility used for false. For example, with CollapseWhenInvisible set to false,
        /// false becomes Hidden.
        /// </summary>
        public Visibility FalseVisible
        {
            get 
            {
                if (CollapseWhenInvisible)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 将逻辑值转换为界面参数
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value shows the element. A value that is not a bool throws
            // InvalidCastException on the unboxing below.
            if (value == null) return Visibility.Visible;
            return (bool)value ? Visibility.Visible : FalseVisible;
        }

        /// <summary>
        /// 将界面参数转换为逻辑值
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return true;
            // Only Visible maps back to true, so Hidden and Collapsed both give false whichever
            // mode is set.
            return (Visibility)value == Visibility.Visible;
        }
    }
}
