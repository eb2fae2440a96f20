/*
 * Contract for obtaining the access token used as the bearer for secret requests.
 */
using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    public interface IOAuthClient
    {
        Task<ApiResponse<OAuthToken>> GetAccessTokenAsync(CancellationToken cancellationToken);
    }
}
