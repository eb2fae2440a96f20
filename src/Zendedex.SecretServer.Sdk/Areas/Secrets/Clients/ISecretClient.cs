/*
 * Contract for fetching one secret by id, with an optional comment for secrets that require one.
 */
using Zendedex.SecretServer.Sdk.Areas.Secrets.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Areas.Secrets.Clients
{
    public interface ISecretClient
    {
        Task<ApiResponse<Secret>> GetSecretAsync(int secretId, string comment, CancellationToken cancellationToken);
    }
}
