/*
 * Maps a string to a font size: more than 20 characters gives FontMicroSize (12 by default), and
 * 20 or fewer gives FontSmallSize (16). A value that is not a string gives an empty string instead
 * of a size.
 */
using System.Globalization;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter;

public class TextLengthToFontSizeConverter : IValueConverter
{
    public int FontSmallSize { get; set; } = 16;
    public int FontMicroSize { get; set; } = 12;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var str = value as string;
        if(str != null)
        {
            if (str.Length > 20)
                return this.FontMicroSize;

            return this.FontSmallSize;
        }

        return "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
}
