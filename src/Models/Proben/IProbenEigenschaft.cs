/*
 * Declares settable string members Label, Titel, Vorlagenwert, Regex and Wert, plus a nullable int
 * TextLaenge.
 */
namespace GALTEBEX.CheckInApp.Models.Proben;

/// <summary>
///     Abfrage von Probeneigenschaften
/// </summary>
public interface IProbenEigenschaft
{
    public string Label { get; set; }
    public string Titel { get; set; }
    public string Vorlagenwert { get; set; }
    public string Regex { get; set; }
    public string Wert { get; set; }
    public int? TextLaenge { get; set; }
}
