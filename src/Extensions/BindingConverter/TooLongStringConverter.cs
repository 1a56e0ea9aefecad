/*
 * Shortens a text to fit the bound screen width, cutting it and appending "..." when it is longer
 * than a width-dependent limit, and gives "" while either value is null.
 */
using System.Globalization;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter;

public class TooLongStringConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        string source = (string)values[0];
        double? screenWidth = (double?)values[1];

        var maxLaenge = 28;

        if (source is null || screenWidth is null)
            return "";

        // A width above 1000 allows 150 characters, above 400 allows 80, and otherwise 28; a
        // 30-character text at width 400 becomes its first 25 characters plus "...".
        if (screenWidth > 1000)
            maxLaenge = 150;
        else if (screenWidth > 400) maxLaenge = 80;

        if (source.Length > maxLaenge)
            return source.Substring(0, maxLaenge - 3) + "...";

        return source;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}
