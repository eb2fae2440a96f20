/*
 * Token response body; only the access_token field is read.
 */
using System.Text.Json.Serialization;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Models
{
    public class OAuthToken
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }
    }
}
