/*
 * Fetches master data from the server and stores it locally. It sends the count of unsent samples,
 * then stores text templates, templates, reserved sample numbers and property labels, in that
 * order. Afterwards it updates the remaining-number counter and the last-sync time on
 * AppShellViewModel. The sync time is also saved as a round-trip string through
 * IKonfigurationenService.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Services.Konfigurationen;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.ViewModels.AppShell;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GALTEBEX.CheckInApp.Services.Synchronisierung
{
    public class SynchronisierungService : ISynchronisierungService
    {
        private const string LetzteSynchronisierungKey = "letzteSynchronisierung";

        private readonly IRestService _restService;
        private readonly TextvorlagenDatabase _textvorlagenDatabase;
        private readonly VorlagenDatabase _vorlagenDatabase;
        private readonly ProbenDatabase _probenDatabase;
        private readonly EigenschaftBezeichnungenDatabase _eigenschaftBezeichnungenDatabase;
        private readonly IKonfigurationenService _konfigurationenService;
        /// <summary>
        /// Resolved from Helper.Services on first use rather than injected through the constructor;
        /// GetRequiredService throws on that first access if no AppShellViewModel is registered.
        /// </summary>
        private AppShellViewModel? _appShellViewModel;
        private AppShellViewModel AppShellViewModel
        {
            get
            {
                _appShellViewModel ??= Helper.Services.GetRequiredService<AppShellViewModel>();
                return _appShellViewModel;
            }
        }

        public SynchronisierungService(IRestService service, TextvorlagenDatabase textvorlagenDatabase, EigenschaftBezeichnungenDatabase eigenschaftBezeichnungenDatabase, ProbenDatabase probenDatabase, IKonfigurationenService konfigurationenService, VorlagenDatabase vorlagenDatabase)
        {
            _restService = service;
            _textvorlagenDatabase = textvorlagenDatabase;
            _vorlagenDatabase = vorlagenDatabase;
            _probenDatabase = probenDatabase;
            _eigenschaftBezeichnungenDatabase = eigenschaftBezeichnungenDatabase;
            _konfigurationenService = konfigurationenService;
        }

        public async Task SynchronisierenAsync()
        {
            int ungesendeteProben = await _probenDatabase.ErhalteUngesendeteProbenCountAsync();
            // If the server call throws, none of the steps below run, so no local data and no sync
            // time are written.
            var ergebnis = await _restService.SynchronisierenAsync(ungesendeteProben);
            var nummern = new List<ReservierteProbenNummer>();
            // Wraps each reserved number from the response in a ReservierteProbenNummer before it
            // is saved.
            ergebnis.Proben.ReservierteProbenNummern.ForEach(x => nummern.Add(new(x)));

            await _textvorlagenDatabase.SpeichereTextvorlagenAsync(ergebnis.Proben.Textvorlagen);
            await _vorlagenDatabase.SpeichereVorlagenAsync(ergebnis.Proben.Vorlagen);
            await _probenDatabase.SpeichereReservierteProbenNummernAsync(nummern);
            await _eigenschaftBezeichnungenDatabase.SpeichereEigenschaftBezeichnungenAsync(ergebnis.Proben.EigenschaftBezeichnungen);

            AppShellViewModel.VerbleibendeProbennummern = await _probenDatabase.ErhalteVerbleibendeProbenNummernAsync();
            // DateTime.Now is local time, and the "o" format keeps its offset, so reading it back
            // with RoundtripKind restores a Local-kind value.
            await SetLetzteSynchronisierungAsync(DateTime.Now);
        }

        public async Task<DateTime?> GetLetzteSynchronisierungAsync()
        {
            var value = await _konfigurationenService.ErhalteKonfigurationWertAsync(LetzteSynchronisierungKey);
            if (value is null) return null;
            // Stored text that does not match the exact round-trip format gives null instead of an
            // exception, just like a missing key.
            if(!DateTime.TryParseExact(value, "o", null, System.Globalization.DateTimeStyles.RoundtripKind, out var parsed))
                return null;
            return parsed;
        }

        private async Task SetLetzteSynchronisierungAsync(DateTime value)
        {
            await _konfigurationenService.SpeichereKonfiguration(LetzteSynchronisierungKey, value.ToString("o"));
            AppShellViewModel.LetzteSynchronisierung = value;
        }
    }
}
