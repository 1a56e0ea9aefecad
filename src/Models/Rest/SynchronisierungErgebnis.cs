/*
 * Result of a synchronization, with the user's full name and the sample data.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;

namespace GALTEBEX.CheckInApp.Models.Rest;

public class SynchronisierungErgebnis
{
    public string VollstaendigerBenutzerName { get; set; }
    public ProbenErgebnis Proben { get; set; }
}
