/*
 * Exposes one string property of a Probe, chosen by its name in label, as bindable text read and
 * written through reflection. The template value, the pattern and the length limit are kept
 * alongside as plain properties.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Reflection;

namespace GALTEBEX.CheckInApp.Models.Proben;

public class ProbenStringEigenschaft : ObservableObject, IProbenEigenschaft
{
    private Probe _probe;
    public string Label { get; set; }

    public string Titel { get; set; }

    public string Vorlagenwert { get; set; }
    public string Regex { get; set; }
    public int? TextLaenge { get; set; }

    private PropertyInfo pi;

    public ProbenStringEigenschaft(Probe probe, string label, string titel, string vorlagenWert, string regex, int textLaenge = 255)
    {
        _probe = probe;
        Titel = titel;
        Label = label;
        TextLaenge = textLaenge;

        var theType = typeof(Probe);
        pi = theType.GetProperty(label);

        Vorlagenwert = vorlagenWert;

        // The default pattern matches any text, including empty text and text with line breaks.
        Regex = regex is not null ? regex : "^((.|\n)*)$";
    }
    public string Wert
    {
        get => (string)pi.GetValue(_probe);
        set
        {
            pi.SetValue(_probe, value);
            OnPropertyChanged(nameof(Wert));
        }
    }
        
}
