/*
 * Two WPF binding converters. NullToFalseConverter maps any non-null value to true and null to
 * false, and converts one way only. BoolNotConverter negates a bool and treats any non-bool value,
 * null included, as false, so such a value converts to true. ConvertBack uses the same rule.
 */
using System;
using System.Windows.Data;

namespace WireEditor
{
    public class NullToFalseConverter :IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value != null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    public class BoolNotConverter : IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: true gives false, false gives true, and a string or null gives true.
            return (!(value is bool) || ((bool)value) == false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (!(value is bool) || ((bool)value) == false);
        }

        #endregion
    }
}
