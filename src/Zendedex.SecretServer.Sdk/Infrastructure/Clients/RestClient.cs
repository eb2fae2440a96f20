/*
 * Sends each SDK request to the saved endpoint and turns the HTTP result into an ApiResponse,
 * deserializing the body only when the status is a success.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    public class RestClient : IRestClient
    {
        /// <summary>
        /// Web defaults match JSON property names case-insensitively and use camel case.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        /// <summary>
        /// One HttpClient is shared by all instances, so connections are reused across requests.
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient();

        private readonly ISdkClientConfigProvider _configProvider;

        public RestClient(ISdkClientConfigProvider configProvider)
        {
            _configProvider = configProvider;
        }

        public async Task<ApiResponse<T>> SendAsync<T>(HttpMethod method, string path, HttpContent content, string accessToken, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, new Uri(new Uri(_configProvider.LoadEndpoint().TrimEnd('/') + "/"), path.TrimStart('/')))
            {
                Content = content
            };

            if (accessToken != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            try
            {
                using (var response = await HttpClient.SendAsync(request, cancellationToken))
                {
                    var body = await response.Content.ReadAsStringAsync(cancellationToken);

                    // Content keeps the raw body even on failure, so callers can show the server's
                    // error text; Model then stays default.
                    return new ApiResponse<T>
                    {
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                        Content = body,
                        Model = response.IsSuccessStatusCode ? JsonSerializer.Deserialize<T>(body, JsonOptions) : default
                    };
                }
            }
            catch (HttpRequestException ex)
            {
                // Only HttpRequestException becomes a 503 with the message as reason; cancellation
                // and JSON errors still throw.
                return new ApiResponse<T>
                {
                    StatusCode = HttpStatusCode.ServiceUnavailable,
                    ReasonPhrase = ex.Message
                };
            }
        }
    }
}
