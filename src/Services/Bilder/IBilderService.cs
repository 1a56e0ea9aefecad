/*
 * Contract for sample images keyed by a sample number: storing, OCR, updating, deleting, and
 * listing them as plain or observable collections.
 */
using System.Collections.ObjectModel;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;

namespace GALTEBEX.CheckInApp.Services.Bilder;

public interface IBilderService
{
    Task HoleBildOCRAsync(Bild bild);
    Task<Bild> SpeichereProbenBildAsync(int probenNr, string imageUrl);
    Task AktualisiereProbenBild(Bild bild);
    Task<int> LoescheProbenBild(Bild bild);
    /// <summary>
    /// Bulk deletion reports its outcome as one bool for the whole list.
    /// </summary>
    Task<bool> LoescheAlleProbenBilderAsync(IList<Bild> bilder);
    Task<ObservableCollection<ObservableBild>> ErhalteObservableProbenBilderAsync(int probenNr);
    Task<IList<Bild>> ErhalteProbenBilderAsync(int probenNr);
}
