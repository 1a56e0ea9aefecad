/*
 * Sends the app's server calls through one RestSharp client whose base URL is the stored web
 * service URL, or Konstanten.RestUrl when none is stored. The constructor starts the client setup
 * without awaiting it. Every call except PingAsync first awaits that setup, then compares the
 * configured URL with the client's base URL and rebuilds the client if they differ, so a changed
 * setting applies on the next call. Requests carry the app GUID and a client-version header, and
 * the authenticator adds the auth token.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.Anmeldung;
using GALTEBEX.CheckInApp.Models.Rest;
using GALTEBEX.CheckInApp.Services.AuthToken;
using GALTEBEX.CheckInApp.Services.Konfigurationen;
using GALTEBEX.CheckInApp.Services.SichereLokaleDaten;
using GALTEBEX.CheckInApp.ViewModels.AppShell;
using Microsoft.Extensions.DependencyInjection;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Net;
using System.Threading.Tasks;

namespace GALTEBEX.CheckInApp.Services.Rest
{
    public class RestService : IRestService
    {
        private RestClient client;
        private GaltebexAuthenticator authenticator;
        /// <summary>
        /// Holds the setup task started in the constructor; once it has completed, awaiting it
        /// again continues immediately.
        /// </summary>
        private readonly Task _initialisierung;
        ISichereLokaleDatenService _sichereLokaleDatenService;
        IKonfigurationenService _konfigurationenService;
        IAuthTokenService _tokenService;

        private async Task<string> ErhalteRestURLAsync()
        {
            string? restUrl = await _konfigurationenService.GetWebserviceUrlAsync();
            return restUrl ?? Konstanten.RestUrl;
        }

        /// <summary>
        /// The comparison is an exact string match against Uri.AbsoluteUri, which is the normalized
        /// form of the client's base URL.
        /// </summary>
        private async Task UpdateClientWennURLGeaendertAsync()
        {
            string restUrl = await ErhalteRestURLAsync();

            var currentUrlString = client.Options.BaseUrl.AbsoluteUri;
            
            if(restUrl != currentUrlString)
                await InitialisiereAsync();
        }

        public RestService(IAuthTokenService tokenService, ISichereLokaleDatenService sichereLokaleDatenService, IKonfigurationenService konfigurationenService)
        {
            _sichereLokaleDatenService = sichereLokaleDatenService;
            _konfigurationenService = konfigurationenService;
            _tokenService = tokenService;
            _initialisierung = InitialisiereAsync();
        }

        /// <summary>
        /// Disposes any previous client before replacing it. A new authenticator is created each
        /// time, and it reads the token on every request, so no token is kept here.
        /// </summary>
        private async Task InitialisiereAsync()
        {
            client?.Dispose();
            var options = new RestClientOptions(await ErhalteRestURLAsync());

            authenticator = new GaltebexAuthenticator(_tokenService);
            options.Authenticator = authenticator;
            options.MaxTimeout = -1;
            client = new RestClient(options);
        }

        /// <summary>
        /// Calls the ping endpoint of the given URL with a separate client that is disposed
        /// afterwards and has no authenticator; the shared client and its URL are left unchanged.
        /// </summary>
        public async Task PingAsync(string url)
        {
            var options = new RestClientOptions(url);
            using var testClient = new RestClient(options);

            var request = new RestRequest("ping", Method.Get);
            await testClient.GetAsync(request);
        }

        /// <summary>
        /// Sends the credentials as query parameters of a GET request and deserializes the response
        /// body into AnmeldungErgebnis.
        /// </summary>
        public async Task<AnmeldungErgebnis> AnmeldenAsync(string benutzername, string passwort)
        {
            await _initialisierung;
            if (client is null)
                throw new Exception("Es gab einen Fehler.");

            await UpdateClientWennURLGeaendertAsync();
            var request = new RestRequest("anmeldung/gueltige-anmeldung", Method.Get);
            request.AddQueryParameter("Benutzername", benutzername);
            request.AddQueryParameter("Kennwort", passwort);
            request.AddHeader("client-version", Konstanten.ClientVersion);
            return await client.GetAsync<AnmeldungErgebnis>(request);
        }

        /// <summary>
        /// erfassteproben carries the count of unsent local samples that SynchronisierungService
        /// passes in, sent together with the app GUID; the response is deserialized into
        /// SynchronisierungErgebnis.
        /// </summary>
        public async Task<SynchronisierungErgebnis> SynchronisierenAsync(int erfassteproben)
        {
            await _initialisierung;
            if (client is null)
                throw new Exception("Es gab einen Fehler.");

            await UpdateClientWennURLGeaendertAsync();
            var appId = await _sichereLokaleDatenService.GetAppGuidAsync();
            var request = new RestRequest("stammdaten", Method.Get);
            request.AddQueryParameter("appguid", appId);
            request.AddQueryParameter("erfassteproben", erfassteproben);
            request.AddHeader("client-version", Konstanten.ClientVersion);
            return client.Get<SynchronisierungErgebnis>(request);
        }

        /// <summary>
        /// Posts the sample's JSON from ErhalteJson. When PostAsync returns without throwing, it
        /// marks the passed object as gesendet and returns that same instance. Failures are
        /// rethrown as new exceptions with a German message: a WebException gets the no-connection
        /// text, and anything else gets the generic send text.
        /// </summary>
        public async Task<Probe> ProbeSpeichernAsync(Probe probe)
        {
            await _initialisierung;
            if (client is null)
                throw new Exception("Es gab einen Fehler.");

            await UpdateClientWennURLGeaendertAsync();
            var appId = await _sichereLokaleDatenService.GetAppGuidAsync();
            var request = new RestRequest("probe/speichern", Method.Post);
            request.AddQueryParameter("appguid", appId);
            request.AddHeader("client-version", Konstanten.ClientVersion);
            request.RequestFormat = DataFormat.Json;
            object json = probe.ErhalteJson();
            request.AddJsonBody(json);

            try
            {
                var result = await client.PostAsync(request);
                probe.gesendet = true;
                return probe;
            }
            catch (WebException ex)
            {
                throw new Exception("Es konnte keine Internetverbindung hergestellt werden.");
            }
            catch
            {
                throw new Exception("Die Probe konnte nicht gesendet werden");
            }
        }

        /// <summary>
        /// Sends only the sample number as a query parameter; on success it sets freigegeben on the
        /// passed object itself.
        /// </summary>
        public async Task<Probe> ProbeFreigebenAsync(Probe probe)
        {
            await _initialisierung;
            if (client is null)
                throw new Exception("Es gab einen Fehler.");

            await UpdateClientWennURLGeaendertAsync();
            var appId = await _sichereLokaleDatenService.GetAppGuidAsync();
            var request = new RestRequest("probe/freigeben", Method.Post);
            request.AddQueryParameter("appguid", appId);
            request.AddQueryParameter("probennr", probe.ProbenNr);
            request.AddHeader("client-version", Konstanten.ClientVersion);
            request.RequestFormat = DataFormat.Json;

            try
            {
                var result = await client.PostAsync(request);
                probe.freigegeben = true;
                return probe;
            }
            catch (WebException ex)
            {
                throw new Exception("Es konnte keine Internetverbindung hergestellt werden.");
            }
            catch
            {
                throw new Exception("Die Probe konnte nicht gesendet werden");
            }
        }

        /// <summary>
        /// Reads the whole file at pfad into memory and sends it as the raw request body. Only a
        /// 201 Created response returns true; any other status that comes back without an exception
        /// falls through to false.
        /// </summary>
        public async Task<bool> BildSpeichernAsync(int probenNr, string dateiname, string pfad)
        {
            await _initialisierung;
            if (client is null)
                throw new Exception("Es gab einen Fehler.");

            await UpdateClientWennURLGeaendertAsync();
            var appId = await _sichereLokaleDatenService.GetAppGuidAsync();
            var request = new RestRequest("probe/bild-speichern", Method.Post);
            request.AddQueryParameter("dateiname", dateiname);
            request.AddQueryParameter("probennr", probenNr);
            request.AddQueryParameter("appguid", appId);
            request.AddHeader("client-version", Konstanten.ClientVersion);

            try
            {
                var bytes = File.ReadAllBytes(pfad);
                request.AddParameter("text/plain", bytes, ParameterType.RequestBody);
                var result = await client.PostAsync(request);
                if(result.StatusCode == HttpStatusCode.Created)
                    return true;
            }
            catch (WebException ex)
            {
                throw new Exception("Es konnte keine Internetverbindung hergestellt werden.");
            }
            catch
            {
                throw new Exception("Die Probe konnte nicht gesendet werden");
            }
            return false;
        }
        /// <summary>
        /// Posts the image bytes the same way as BildSpeichernAsync and returns the raw response
        /// body, which can be null. Every failure, including a missing file, becomes one exception
        /// with the OCR message.
        /// </summary>
        public async Task<string?> ErhalteOCRAsync(string pfad)
        {
            await _initialisierung;
            if (client is null)
                throw new Exception("Es gab einen Fehler.");

            await UpdateClientWennURLGeaendertAsync();
            var appId = await _sichereLokaleDatenService.GetAppGuidAsync();
            var request = new RestRequest("ocr", Method.Post);
            request.AddQueryParameter("appguid", appId);
            request.AddHeader("client-version", Konstanten.ClientVersion);
            try
            {
                var bytes = File.ReadAllBytes(pfad);
                request.AddParameter("text/plain", bytes, ParameterType.RequestBody);
                var result = await client.PostAsync(request);
                return result.Content;
            }
            catch
            {
                throw new Exception("OCR konnte nicht ausgeführt werden.");
            }
        }
    }
}
