/*
 * Registers an SDK client account by posting the create arguments as JSON through the shared REST
 * client.
 */
using System.Net.Http.Json;
using Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Clients
{
    public class SdkClientAccountClient : BaseClient, ISdkClientAccountClient
    {
        public SdkClientAccountClient(IRestClient restClient) : base(restClient)
        {
        }

        public Task<ApiResponse<SdkClientAccount>> CreateSdkClientAccountAsync(SdkClientAccountCreateArgs args, CancellationToken cancellationToken)
        {
            // A null access token is passed, so RestClient adds no Authorization header; the
            // request body is the serialized args.
            return RestClient.SendAsync<SdkClientAccount>(HttpMethod.Post, "api/v1/sdk-client-accounts", JsonContent.Create(args), null, cancellationToken);
        }
    }
}
