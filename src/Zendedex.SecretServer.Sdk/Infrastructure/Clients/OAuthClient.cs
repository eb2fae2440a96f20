/*
 * Obtains an access token with the OAuth client credentials grant, using the stored encrypted
 * credentials and the saved endpoint.
 */
using System.Net;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    public class OAuthClient : BaseClient, IOAuthClient
    {
        private readonly ISdkClientConfigProvider _configProvider;

        public OAuthClient(IRestClient restClient, ISdkClientConfigProvider configProvider) : base(restClient)
        {
            _configProvider = configProvider;
        }

        public Task<ApiResponse<OAuthToken>> GetAccessTokenAsync(CancellationToken cancellationToken)
        {
            var credentials = _configProvider.LoadCredentials();

            // Without credentials or a saved endpoint it answers 401 locally; otherwise RestClient
            // would build its URL from a null endpoint.
            if (credentials == null || !_configProvider.EndpointExists())
            {
                return Task.FromResult(new ApiResponse<OAuthToken> { StatusCode = HttpStatusCode.Unauthorized });
            }

            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "client_credentials",
                ["client_id"] = credentials.ClientId,
                ["client_secret"] = credentials.ClientSecret
            });

            // The form body carries the credentials itself, so no bearer token is passed.
            return RestClient.SendAsync<OAuthToken>(HttpMethod.Post, "oauth2/token", content, null, cancellationToken);
        }
    }
}
