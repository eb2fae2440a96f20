/*
 * Contract for registering an SDK client account, answering with the new account's client id and
 * secret wrapped in an ApiResponse.
 */
using Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Clients
{
    public interface ISdkClientAccountClient
    {
        Task<ApiResponse<SdkClientAccount>> CreateSdkClientAccountAsync(SdkClientAccountCreateArgs args, CancellationToken cancellationToken);
    }
}
