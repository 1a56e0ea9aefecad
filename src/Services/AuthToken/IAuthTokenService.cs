/*
 * Contract for storing and reading one authentication token string.
 */
namespace GALTEBEX.CheckInApp.Services.AuthToken;

public interface IAuthTokenService
{
    void SetzeAuthToken(string token);

    string ErhalteAuthToken();
}
