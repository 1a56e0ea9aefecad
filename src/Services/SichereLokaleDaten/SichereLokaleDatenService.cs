/*
 * Keeps the auth token and an installation GUID in the platform's SecureStorage. The GUID is
 * created on the first request where none is stored, saved, and then cached in _appGuid. Later
 * calls in the same process skip storage and return the same value.
 */
using System;
using System.Collections.Generic;

namespace GALTEBEX.CheckInApp.Services.SichereLokaleDaten
{
    public class SichereLokaleDatenService : ISichereLokaleDatenService
    {
        private const string AuthTokenKey = "auth_token";
        private const string AppGuidKey = "guid";

        private string? _appGuid;

        public async Task<string?> GetAuthTokenAsync()
        {
            return await SecureStorage.Default.GetAsync(AuthTokenKey);
        }

        public async Task SetAuthTokenAsync(string authToken)
        {
            await SecureStorage.Default.SetAsync(AuthTokenKey, authToken);
        }

        public async Task<string> GetAppGuidAsync()
        {
            if(_appGuid is not null)
                return _appGuid;

            _appGuid = await SecureStorage.Default.GetAsync(AppGuidKey);
            if(_appGuid is null)
            {
                _appGuid = Guid.NewGuid().ToString();
                await SecureStorage.Default.SetAsync(AppGuidKey, _appGuid);
            }
            return _appGuid;
        }

        /// <summary>
        /// Returns the result of SecureStorage.Remove, which tells whether an entry was removed.
        /// </summary>
        public bool LoescheAuthToken()
        {
            return SecureStorage.Default.Remove(AuthTokenKey);
        }
    }
}
