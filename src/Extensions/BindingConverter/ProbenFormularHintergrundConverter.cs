/*
 * Picks a background colour for a form field: pale yellow when the first bound value is a
 * non-empty string equal to the second value's text, and transparent otherwise.
 */
using System.Globalization;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter;

public class ProbenFormularHintergrundConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var quelle = values[0];
        var vergleich = values[1];

        var hasMatch = false;

        if (vergleich is null || quelle is null) return Colors.Transparent;

        if (quelle is string && ((string)quelle).Length > 0)
        {
            // The second value may be of any type and is compared through ToString, so the number
            // 42 matches the string "42".
            hasMatch = (string)quelle == vergleich.ToString();
        }
        else
        {
            return Colors.Transparent;
        }


        if (!hasMatch) return Colors.Transparent;

        return Color.FromRgba("#fcf8e3");
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}
