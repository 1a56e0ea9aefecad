/*
 * Yields true only for a non-empty string; null, "" and values of any other type all give false.
 * ConvertBack always returns an empty string.
 */
using System.Globalization;
using System;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter
{
    public class StringIsNullOrEmptyToBooleanConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value == null) return false;

            return value.GetType() == typeof(string)
                ? !string.IsNullOrEmpty((string)value)
                : false;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
            => "";
    }
}
