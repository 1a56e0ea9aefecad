/*
 * Adds an auth-token header to each RestSharp request, taking the current value from
 * IAuthTokenService and ignoring the accessToken argument. A missing or empty token gives an empty
 * header value rather than an exception.
 */
using RestSharp;
using RestSharp.Authenticators;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Services.AuthToken;

namespace GALTEBEX.CheckInApp.Services.Rest
{
    public class GaltebexAuthenticator : AuthenticatorBase
    {
        IAuthTokenService _tokenService;

        public GaltebexAuthenticator(IAuthTokenService tokenService) : base("")
        {
            _tokenService = tokenService;
        }

        protected override async ValueTask<Parameter> GetAuthenticationParameter(string accessToken)
        {
            Token = GetToken();
            return new HeaderParameter("auth-token", Token);
        }

        string GetToken()
        {
            string? token = _tokenService.ErhalteAuthToken();
            if (string.IsNullOrEmpty(token))
            {
                return "";
            }
            return token;
        }
    }

}
