using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Providers
{
    /// <summary>
    /// Keeps the endpoint, the client credentials and the cache settings on disk
    /// </summary>
    public interface ISdkClientConfigProvider
    {
        string ConfigDirectory { get; }

        bool CredentialsExist();

        bool EndpointExists();

        void SaveEndpoint(string url);

        string LoadEndpoint();

        void SaveCredentials(ClientCredentials credentials);

        ClientCredentials LoadCredentials();

        void SaveCacheSettings(CacheSettings settings);

        CacheSettings LoadCacheSettings();

        void RemoveConfigurations();
    }
}
