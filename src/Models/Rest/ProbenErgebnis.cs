/*
 * Groups the sample data of a sync reply: text templates, property captions, templates and
 * reserved sample numbers.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;

namespace GALTEBEX.CheckInApp.Models.Rest;

public class ProbenErgebnis
{
    public List<Textvorlage> Textvorlagen { get; set; }
    public List<EigenschaftBezeichnung> EigenschaftBezeichnungen { get; set; }
    public List<Vorlage> Vorlagen { get; set; }
    public List<int> ReservierteProbenNummern { get; set; }
}
