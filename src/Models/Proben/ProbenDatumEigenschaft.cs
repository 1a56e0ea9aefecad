/*
 * Exposes one date property of a Probe, chosen by its name in label, as a bindable nullable
 * DateTime that is read and written through reflection.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Reflection;

namespace GALTEBEX.CheckInApp.Models.Proben;

public class ProbenDatumEigenschaft : ObservableObject
{
    private Probe _probe;
    public string Label { get; set; }
    public string Titel { get; set; }

    private PropertyInfo pi;

    public ProbenDatumEigenschaft(Probe probe, string label, string titel)
    {
        _probe = probe;
        Titel = titel;
        Label = label;

        var theType = typeof(Probe);
        // label must name a public property of Probe that holds a DateTime?; otherwise GetProperty
        // returns null, or the cast in Wert fails.
        pi = theType.GetProperty(label);
    }

    public DateTime? Wert {
        get => (DateTime?)pi.GetValue(_probe);
        set
        {
            pi.SetValue(_probe, value);
            OnPropertyChanged(nameof(Wert));
        }
    }
}
