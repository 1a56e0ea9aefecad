using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using System;

namespace GALTEBEX.CheckInApp.Services.Konfigurationen
{
    public class KonfigurationenService : IKonfigurationenService
    {
        public Task<string> ErhalteKonfigurationWertAsync(string key)
        {
            return Helper.Database.ErhalteKonfigurationWertAsync(key);
        }

        public Task SpeichereKonfiguration(string key, string value)
        {
            return Helper.Database.SpeichereOderUpdateKonfigurationAsync(key, value);
        }

        public Task SpeichereOderUpdateKonfigurationAsync(Konfiguration k)
        {
            return Helper.Database.SpeichereOderUpdateKonfigurationAsync(k);
        }

        public Task<Konfiguration?> ErhalteKonfigurationAsync(string key)
        {
            return Helper.Database.ErhalteKonfigurationAsync(key);
        }

        public async Task<string?> GetWebserviceUrlAsync()
        {
            var konfig = await ErhalteKonfigurationAsync("webserviceurl_core");
            return konfig?.Value;
        }

        public Task<bool> SoretierungIstAsc()
        {
            return Helper.Database.SoretierungIstAsc();
        }

        public Task SetSortierung(string? sortierfeld, bool istAscending)
        {
            return Helper.Database.SetSortierung(sortierfeld, istAscending);
        }
    }
}
