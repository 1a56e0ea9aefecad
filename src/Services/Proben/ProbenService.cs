/*
 * Serves as the app-side entry point for samples (Proben). It reads and stores them through
 * ProbenDatabase, reads templates and property labels, and sends samples with their images through
 * IRestService. Every save or delete recomputes the number of remaining reserved sample numbers
 * and assigns it to AppShellViewModel. Sending follows a fixed order: first the sample goes to the
 * server, then its pending images are uploaded, then the server-returned sample is stored locally,
 * and only after that are the local images deleted.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.Anmeldung;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Services.Bilder;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.ViewModels.AppShell;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALTEBEX.CheckInApp.Services.Proben
{
    public class ProbenService : IProbenService
    {
        private readonly IRestService _restService;
        private readonly IBilderService _bilderService;
        private readonly ProbenDatabase _probenDatabase;
        private readonly TextvorlagenDatabase _textvorlagenDatabase;
        private readonly VorlagenDatabase _vorlagenDatabase;
        private readonly BilderDatabase _bilderDatabase;
        private readonly EigenschaftBezeichnungenDatabase _eigenschaftBezeichnungenDatabase;
        private readonly AppShellViewModel _appShellViewModel;

        public ProbenService(IRestService service, IBilderService bilderService, ProbenDatabase probenDatabase, VorlagenDatabase vorlagenDatabase, TextvorlagenDatabase textvorlagenDatabase, EigenschaftBezeichnungenDatabase eigenschaftBezeichnungenDatabase, BilderDatabase bilderDatabase, AppShellViewModel appShellViewModel)
        {
            _restService = service;
            _bilderService = bilderService;
            _probenDatabase = probenDatabase;
            _textvorlagenDatabase = textvorlagenDatabase;
            _vorlagenDatabase = vorlagenDatabase;
            _bilderDatabase = bilderDatabase;
            _eigenschaftBezeichnungenDatabase = eigenschaftBezeichnungenDatabase;
            _appShellViewModel = appShellViewModel;
        }

        public async Task<List<Probe>> HoleProbenAsync()
        {
            return await _probenDatabase.HoleProbenAsync();
        }

        /// <summary>
        /// Wraps each stored Probe in an ObservableProbe, in the order the database returns them;
        /// no stored samples gives an empty collection, not null.
        /// </summary>
        public async Task<ObservableCollection<ObservableProbe>> HoleObservableProbenAsync()
        {
            var liste = new ObservableCollection<ObservableProbe>();
            var proben = await HoleProbenAsync();
            foreach(Probe p in proben)
            {
                liste.Add(new(p));
            }
            return liste;
        }

        public async Task<ObservableCollection<ObservableProbe>> HoleObservableUngesendeteProbenAsync()
        {
            var liste = new ObservableCollection<ObservableProbe>();
            var proben = await _probenDatabase.HoleUngesendeteProbenAsync();
            foreach (Probe p in proben)
            {
                liste.Add(new(p));
            }
            return liste;
            
        }
        public async Task<ObservableCollection<ObservableProbe>> HoleObservableGesendeteProbenAsync()
        {
            var liste = new ObservableCollection<ObservableProbe>();
            var proben = await _probenDatabase.HoleGesendeteProbenAsync();
            foreach (Probe p in proben)
            {
                liste.Add(new(p));
            }
            return liste;
        }
        /// <summary>
        /// Refreshes the remaining-number counter after the write, so the value shown in the shell
        /// matches the database.
        /// </summary>
        public async Task<Probe> SpeichereProbeAsync(Probe probe)
        {
            var gespeicherteProbe = await _probenDatabase.SpeichereProbeAsync(probe);
            await AktualisiereVerbleibendeProbennummernAsync();
            return gespeicherteProbe;
        }

        public async Task<List<Textvorlage>> HoleTextvorlagenAsync(string label)
        {
            return await _textvorlagenDatabase.HoleTextvorlagenAsync(label);
        }
        public async Task<List<Vorlage>> HoleVorlagenAsync()
        {
            return await _vorlagenDatabase.HoleVorlagenAsync();
        }

        public async Task<bool> HatVorlagenAsync()
        {
            return await _vorlagenDatabase.HatVorlagenAsync();
        }

        public async Task<Vorlage> HoleVorlageAusProbeAsync(Probe probe)
        {
            return await _vorlagenDatabase.HoleVorlageAusProbeAsync(probe);
        }

        /// <summary>
        /// Deletes the sample's images first and the database row after. Any exception from these
        /// steps is caught and returned as false instead of being thrown to the caller.
        /// </summary>
        public async Task<bool> LoescheProbeAsync(Probe probe)
        {
            try
            {
                //Lösche alle Probenbilder
                var bilder = await _bilderService.ErhalteProbenBilderAsync(probe.ProbenNr);
                await _bilderService.LoescheAlleProbenBilderAsync(bilder);
                var erfolg = await _probenDatabase.LoescheProbeAsync(probe);
                await AktualisiereVerbleibendeProbennummernAsync();
                return erfolg;
            }
            catch
            {
                return false;
            }
        }
        public async Task<Dictionary<string, string>> HoleEigenschaftsbezeichnungenAsync()
        {
            return await _eigenschaftBezeichnungenDatabase.HoleEigenschaftBezeichnungenAsync();
        }

        /// <summary>
        /// Uploads each image that BilderDatabase lists as still to be sent for this sample.
        /// bild.Pfad holds only a file name; it is combined with the app data directory and
        /// Konstanten.BilderOrdnerName to form the full path. An exception from one upload ends the
        /// loop and is passed on to the caller.
        /// </summary>
        private async Task SpeichereBilderAsync(Probe probe)
        {
            var probenNr = probe.ProbenNr;
            var bilder = await _bilderDatabase.HoleZuSendendeBilderZurProbe(probenNr);
            foreach (var bild in bilder)
            {
                var dateiname = bild.Pfad;
                var pfad = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, Konstanten.BilderOrdnerName, dateiname);
                await _restService.BildSpeichernAsync(probenNr, dateiname, pfad);
            }
        }

        /// <summary>
        /// The image list is read before the uploads, so exactly those local images are deleted
        /// once the sample is stored as sent. If the server call or an upload throws, nothing is
        /// stored or deleted locally.
        /// </summary>
        public async Task<Probe> ProbeAbsendenAlsGespeichertAsync(Probe probe)
        {
            var aktualisierteProbe = await _restService.ProbeSpeichernAsync(probe);

            var bilder = await _bilderService.ErhalteProbenBilderAsync(probe.ProbenNr);

            await SpeichereBilderAsync(probe);
            await SpeichereProbeAsync(aktualisierteProbe);
            await _bilderService.LoescheAlleProbenBilderAsync(bilder);
            return aktualisierteProbe;
        }
        /// <summary>
        /// Runs the same sequence as ProbeAbsendenAlsGespeichertAsync, but after the image uploads
        /// it also releases the sample on the server. The release request carries only the sample
        /// number, so it refers to the sample saved by the first call. The locally stored object
        /// then has both gesendet and freigegeben set.
        /// </summary>
        public async Task<Probe> ProbeAbsendenAlsFreigegebenAsync(Probe probe)
        {
            var aktualisierteProbe = await _restService.ProbeSpeichernAsync(probe);

            var bilder = await _bilderService.ErhalteProbenBilderAsync(probe.ProbenNr);

            await SpeichereBilderAsync(probe);
            aktualisierteProbe = await _restService.ProbeFreigebenAsync(aktualisierteProbe);
            await SpeichereProbeAsync(aktualisierteProbe);
            await _bilderService.LoescheAlleProbenBilderAsync(bilder);
            return aktualisierteProbe;
        }
        public async Task<int> GetAnzahlVerbleibendeProbennummernAsync()
        {
            return await _probenDatabase.ErhalteVerbleibendeProbenNummernAsync();
        }

        /// <summary>
        /// Reads the remaining count from the database and assigns it to the shell view model.
        /// SynchronisierungService also writes this property.
        /// </summary>
        private async Task AktualisiereVerbleibendeProbennummernAsync()
        {
            _appShellViewModel.VerbleibendeProbennummern = await _probenDatabase.ErhalteVerbleibendeProbenNummernAsync();
        }
    }
}
