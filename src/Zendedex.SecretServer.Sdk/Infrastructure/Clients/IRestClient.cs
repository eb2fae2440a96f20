using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    /// <summary>
    /// Sends requests to the configured Secret Server endpoint
    /// </summary>
    public interface IRestClient
    {
        Task<ApiResponse<T>> SendAsync<T>(HttpMethod method, string path, HttpContent content, string accessToken, CancellationToken cancellationToken);
    }
}
