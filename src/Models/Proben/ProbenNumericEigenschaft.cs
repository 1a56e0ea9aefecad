/*
 * Exposes one integer property of a Probe, chosen by name, as editable text that is checked
 * against a pattern and, when it parses, written back as a number through reflection.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GALTEBEX.CheckInApp.Models.Proben;

public class ProbenNumericEigenschaft : ObservableObject, IProbenEigenschaft
{
    private Probe _probe;

    public string Label { get; set; }

    public string Titel { get; set; }

    public string Vorlagenwert { get; set; }
    public string Regex { get; set; }

    public int? TextLaenge { get; set; }

    private PropertyInfo pi;


    public ProbenNumericEigenschaft(Probe probe, string label, string titel, int? vorlagenWert, string regex, int textLaenge = 255)
    {
        _probe = probe;
        Titel = titel;
        Label = label;

        var theType = typeof(Probe);
        TextLaenge = textLaenge;

        pi = theType.GetProperty(label);

        // Both the template value and the current value are kept as text, and null becomes an
        // empty string.
        Vorlagenwert = vorlagenWert is not null ? vorlagenWert.ToString() : "";

        var wert = (int?)pi.GetValue(_probe);

        _wert = wert is not null ? wert.ToString() : "";

        // When no pattern is given, only digits are accepted, and the empty string matches as
        // well.
        Regex = regex is not null ? regex : "^[0-9]*$";

    }

    private string _wert;
    public string Wert
    {
        get => _wert;
        set
        {
            int result = -1;
            _wert = value;

            //wenn es ein leerer string ist, entferne den wert
            if (_wert.Length == 0)
            {
                // An empty text clears the property to null and returns before any change notice
                // is raised.
                pi.SetValue(_probe, null);
                return;
            }

            if(System.Text.RegularExpressions.Regex.IsMatch(_wert, Regex))
            {
                // Text that fails the pattern or the parse leaves the property unchanged, while
                // Wert keeps the typed text: "12a" keeps the old number, and "007" stores 7.
                if (!int.TryParse(value, out result)) result = -1;
            }

            if(result > -1)
                pi.SetValue(_probe, result);
            
            OnPropertyChanged(nameof(Wert));
        }
    }
}
