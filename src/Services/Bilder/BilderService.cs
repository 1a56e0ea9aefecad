/*
 * Keeps the images of a ProbenNr as Bild rows in BilderDatabase and as files in the image folder
 * under the app data directory. Bild.Pfad holds only the file name, and HoleBildOCRAsync and
 * LoescheProbenBild combine it with that folder to reach the file. OCR text comes from the REST
 * service and is saved back onto the same row.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.Services.SichereLokaleDaten;
using System.Collections.ObjectModel;

namespace GALTEBEX.CheckInApp.Services.Bilder
{
    public class BilderService : IBilderService
    {
        private IRestService _restService;
        private BilderDatabase _bilderDatabase;

        public BilderService(IRestService restService, ISichereLokaleDatenService sichereLokaleDatenService, BilderDatabase bilderDatabase)
        {
            _restService = restService;
            _bilderDatabase = bilderDatabase;
        }
        
        /// <summary>
        /// Throws when the service returns null, leaving the stored row unchanged; otherwise the
        /// result is written to the passed object and saved.
        /// </summary>
        public async Task HoleBildOCRAsync(Bild bild)
        {
            var bildName = bild.Pfad;
            var localFilePath = Path.Combine(FileSystem.Current.AppDataDirectory, Konstanten.BilderOrdnerName, bildName);

            var ocrErgebnis = await _restService.ErhalteOCRAsync(localFilePath);

            if (ocrErgebnis == null)
                throw new Exception("Das Bild konnte nicht verarbeitet werden");

            bild.OCRErgebnis = ocrErgebnis;
            
            await _bilderDatabase.SaveItemAsync(bild);
        }

        public async Task<IList<Bild>> ErhalteProbenBilderAsync(int probenNr)
        {
            return await _bilderDatabase.HoleBilderZurProbe(probenNr);
        }

        /// <summary>
        /// Each row is wrapped in a new ObservableBild; no rows gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<ObservableBild>> ErhalteObservableProbenBilderAsync(int probenNr)
        {
            var bilder = await _bilderDatabase.HoleBilderZurProbe(probenNr);

            var observableBilder = new ObservableCollection<ObservableBild>();
            foreach (var bild in bilder)
            {
                observableBilder.Add(new ObservableBild(bild));
            }

            return observableBilder;
        }

        /// <summary>
        /// imageUrl becomes Pfad, so it must be a name relative to the image folder.
        /// </summary>
        public async Task<Bild> SpeichereProbenBildAsync(int probenNr, string imageUrl)
        {
            var probenBild = new Bild
            {
                Pfad = imageUrl,
                ProbenNr = probenNr,
            };
            
            await _bilderDatabase.SaveItemAsync(probenBild);

            return probenBild;
        }

        public Task AktualisiereProbenBild(Bild bild)
        {
            return _bilderDatabase.SaveItemAsync(bild);
        }

        /// <summary>
        /// A missing file is skipped rather than treated as an error, and the row is deleted either
        /// way; the task yields DeleteItemAsync's result.
        /// </summary>
        public Task<int> LoescheProbenBild(Bild bild)
        {
            var bildName = bild.Pfad;
            var localFilePath = Path.Combine(FileSystem.AppDataDirectory, Konstanten.BilderOrdnerName, bildName);
            
            if (System.IO.File.Exists(localFilePath))
                System.IO.File.Delete(localFilePath);

            return _bilderDatabase.DeleteItemAsync(bild);
        }

        /// <summary>
        /// Deletes the images one by one in order; an exception stops the loop and propagates, so
        /// true is returned only when every deletion completed.
        /// </summary>
        public async Task<bool> LoescheAlleProbenBilderAsync(IList<Bild> bilder)
        {
            foreach (var bild in bilder)
            {
                await LoescheProbenBild(bild);
            }

            return true;
        }
    }
}
