/*
 * Fetches a secret by id, using the saved cache strategy to choose between the encrypted disk
 * cache and the server. GetSecretAsync orders the cache reads and writes around
 * GetFromServerAsync, which gets an OAuth token before it calls the plain or the restricted
 * endpoint. FromCache wraps a cached secret as a synthetic 200 response that has no Content.
 */
using System.Net;
using System.Net.Http.Json;
using Zendedex.SecretServer.Sdk.Areas.Secrets.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Sdk.Areas.Secrets.Clients
{
    /// <summary>
    /// Fetches secrets with an access token, through the saved cache strategy
    /// </summary>
    public class SecretClient : BaseClient, ISecretClient
    {
        private readonly IOAuthClient _oAuthClient;

        private readonly ICacheClient _cacheClient;

        private readonly ISdkClientConfigProvider _configProvider;

        public SecretClient(IRestClient restClient, IOAuthClient oAuthClient, ICacheClient cacheClient, ISdkClientConfigProvider configProvider) : base(restClient)
        {
            _oAuthClient = oAuthClient;
            _cacheClient = cacheClient;
            _configProvider = configProvider;
        }

        public async Task<ApiResponse<Secret>> GetSecretAsync(int secretId, string comment, CancellationToken cancellationToken)
        {
            var strategy = _configProvider.LoadCacheSettings().Strategy;
            // The key depends only on the id, so fetches with and without a comment share one
            // entry; id 42 uses secret-42.
            var key = "secret-" + secretId;

            if (strategy == CacheStrategy.CacheThenServer || strategy == CacheStrategy.CacheThenServerAllowExpired)
            {
                // Expired entries are ignored here even under CacheThenServerAllowExpired; that
                // strategy accepts them only in the failure fallback below.
                var cached = _cacheClient.Get<Secret>(key, false);

                if (cached != null)
                {
                    return FromCache(cached);
                }
            }

            var response = await GetFromServerAsync(secretId, comment, cancellationToken);

            if (strategy == CacheStrategy.NoCaching)
            {
                return response;
            }

            // Under ServerThenCache and both CacheThenServer strategies, each successful server
            // answer overwrites the cache entry.
            if (response.IsSuccessStatusCode)
            {
                _cacheClient.Set(key, response.Model);
                return response;
            }

            // On failure, ServerThenCache and CacheThenServer accept only a fresh entry, while
            // CacheThenServerAllowExpired takes one of any age; with no entry the server's error
            // is returned unchanged.
            var fallback = _cacheClient.Get<Secret>(key, strategy == CacheStrategy.CacheThenServerAllowExpired);

            return fallback != null ? FromCache(fallback) : response;
        }

        private async Task<ApiResponse<Secret>> GetFromServerAsync(int secretId, string comment, CancellationToken cancellationToken)
        {
            var token = await _oAuthClient.GetAccessTokenAsync(cancellationToken);

            if (!token.IsSuccessStatusCode)
            {
                // Copies the token failure into a secret response, so missing credentials or a
                // missing endpoint surface as 401 and no secret request is sent.
                return new ApiResponse<Secret> { StatusCode = token.StatusCode, ReasonPhrase = token.ReasonPhrase, Content = token.Content };
            }

            // A null or empty comment uses the plain GET; any other comment is posted to the
            // restricted endpoint in a JSON body.
            if (string.IsNullOrEmpty(comment))
            {
                return await RestClient.SendAsync<Secret>(HttpMethod.Get, $"api/v1/secrets/{secretId}", null, token.Model.AccessToken, cancellationToken);
            }

            return await RestClient.SendAsync<Secret>(HttpMethod.Post, $"api/v1/secrets/{secretId}/restricted", JsonContent.Create(new RestrictedSecretArgs { Comment = comment }), token.Model.AccessToken, cancellationToken);
        }

        private static ApiResponse<Secret> FromCache(Secret secret)
        {
            return new ApiResponse<Secret> { StatusCode = HttpStatusCode.OK, ReasonPhrase = "OK", Model = secret };
        }
    }
}
