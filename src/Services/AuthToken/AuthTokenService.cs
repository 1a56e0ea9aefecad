/*
 * Holds the current auth token in memory only; it is an empty string until SetzeAuthToken is
 * called.
 */
namespace GALTEBEX.CheckInApp.Services.AuthToken
{
    public class AuthTokenService : IAuthTokenService
    {
        private string _token = "";

        public void SetzeAuthToken(string token) => 
            _token = token;

        public string ErhalteAuthToken() =>
            _token;
    }
}
