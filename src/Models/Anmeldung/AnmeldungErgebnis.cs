/*
 * Carries the outcome of a login: whether it is valid, the reason, the auth token, the name and an
 * optional contact ID.
 */
using System.Text.Json.Serialization;

namespace GALTEBEX.CheckInApp.Models.Anmeldung;

public class AnmeldungErgebnis
{
    public bool GueltigeAnmeldung { get; set; }
    public string Begruendung { get; set; }
    public string AuthToken { get; set; }
    [JsonPropertyName("Name")]
    public string Name { get; set; }
    [JsonPropertyName("AnsprechpartnerID")]
    public int? AnsprechpartnerID { get; set; }
}
