/*
 * Passes configuration entries through to the configuration database and keeps the list's sorting
 * as two entries, the sort field and the direction, which SetSortierung writes and
 * SortierungIstAsc reads back.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using System;

namespace GALTEBEX.CheckInApp.Services.Konfigurationen
{
    public partial class KonfigurationenService : IKonfigurationenService
    {
        public Task SpeichereOderUpdateKonfigurationAsync(Konfiguration k)
        {
            return _konfigurationenDatabase.SetzeKonfigurationAsync(k.schluessel, k.wert, k.userSpezifisch);
        }

        public Task<Konfiguration?> ErhalteKonfigurationAsync(string key)
        {
            return _konfigurationenDatabase.ErhalteKonfigurationAsync(key);
        }

        public async Task<bool> SortierungIstAsc()
        {
            // SetSortierung stores the direction with bool.ToString, so True compares equal here;
            // any other stored value gives false, that is descending.
            return await ErhalteKonfigurationWertAsync("sortierungIstAsc") == bool.TrueString;
        }

        public async Task SetSortierung(string? sortierfeld, bool istAscending)
        {
            await SpeichereKonfiguration("sortierfeld", sortierfeld);
            await SpeichereKonfiguration("sortierungIstAsc", istAscending.ToString());
        }
    }
}
