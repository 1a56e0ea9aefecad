/*
 * One-way binding converter over a collection of samples. It returns true only when no enabled
 * sample is selected, and false for a null collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using Microsoft.Maui.Controls;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter
{
    public class UnselectAlleIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            // The cast throws an InvalidCastException for any other bound type.
            var proben = (ObservableCollection<ObservableProbe>)value;

            foreach (var probe in proben)
            {
                // Disabled samples are ignored even when selected; a single enabled, selected
                // sample is enough to return false.
                if (probe.IsEnabled && probe.InUISelected)
                {
                    return false;
                }
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported; it always returns null.
            return null;
        }
    }
}
