/*
 * Exposes one string property of a Probe, chosen by name, as a nullable TimeSpan that is stored as
 * hours-and-minutes text such as "09:30".
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace GALTEBEX.CheckInApp.Models.Proben;

public class ProbenZeitEigenschaft : ObservableObject
{
    private Probe _probe;
    public string Label { get; set; }

    public string Titel { get; set; }

    public string Vorlagenwert { get; set; }
    public string Regex { get; set; }
    public int? TextLaenge { get; set; }

    private PropertyInfo pi;

    public ProbenZeitEigenschaft(Probe probe, string label, string titel, string vorlagenWert, string regex)
    {
        _probe = probe;
        Titel = titel;
        Label = label;

        var theType = typeof(Probe);
        pi = theType.GetProperty(label);

        Vorlagenwert = vorlagenWert;
    }

    public TimeSpan? Wert
    {
        get
        {
            var str = (string)pi.GetValue(_probe);
            if (str is null) return null;

            // Stored text that does not fit hh:mm leaves ts at zero, so the getter then returns
            // 00:00 instead of null.
            TimeSpan.TryParseExact(str, @"hh\:mm", CultureInfo.CurrentCulture, out TimeSpan ts);
            return ts;
        }
        set
        {
            string str = null;

            if (value.HasValue)
            {
                // The hh specifier keeps only the hours part, so a span of 1 day and 2 hours is
                // stored as "02:00"; a null value stores null.
                str = value.Value.ToString(@"hh\:mm");
            }

            pi.SetValue(_probe, str);
            OnPropertyChanged(nameof(Wert));
        }
    }
}
