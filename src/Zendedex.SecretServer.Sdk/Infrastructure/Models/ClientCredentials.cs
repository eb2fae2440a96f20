/*
 * Client id and secret that are stored encrypted and sent in the token request.
 */
namespace Zendedex.SecretServer.Sdk.Infrastructure.Models
{
    public class ClientCredentials
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }
}
