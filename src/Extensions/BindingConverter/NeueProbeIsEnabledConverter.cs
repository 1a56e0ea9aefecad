using System.Globalization;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter;

public class NeueProbeIsEnabledConverter : IMultiValueConverter
{
    /// <summary>
    /// Expects at least two values, with values[0] a bool or null; any other type there throws.
    /// Non-string labels count as filled.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        //erstmal müssen beide sichtbar sein
        var sichtbar = values[0];
        var bezeichnung = values[1];

        //wenn sichtbar null ist return false!
        if (sichtbar is null) return false;

        //wenn es unsichtbar ist return true
        if (!(bool)sichtbar) return true;

        //wenn es sichtbar ist, und bezeichnung null oder leer, return fals
        if (bezeichnung is not null && !(bezeichnung is string text && text.Length == 0))
            return true;

        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        return null;
    }
}
