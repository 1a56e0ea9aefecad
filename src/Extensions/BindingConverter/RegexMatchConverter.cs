/*
 * Takes a text and a pattern as two bound values and gives false while either of them is null.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter;

public class RegexMatchConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var quelle = values[0];
        var regex = values[1];

        if (quelle is null || regex is null) return false;

        // The result is true when the text does not match: "12a" with "^[0-9]*$" gives true, and
        // "12" gives false.
        return !System.Text.RegularExpressions.Regex.IsMatch((string)quelle, (string)regex);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}
