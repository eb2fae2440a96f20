/*
 * Persists connection settings as files in one config directory: the endpoint as plain text, the
 * credentials as JSON encrypted by the data protector, and the cache settings as plain JSON. Each
 * save creates the directory first. Each load returns null or a default when its file is missing,
 * which OAuthClient and SecretClient check or use.
 */
using System.Text.Json;
using Zendedex.SecretServer.Sdk.Infrastructure.DataProtection;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Providers
{
    public class SdkClientConfigProvider : ISdkClientConfigProvider
    {
        private const string EndpointFile = "endpoint";
        private const string CredentialsFile = "credentials";
        private const string CacheSettingsFile = "cache-settings.json";

        private readonly IDataProtector _dataProtector;

        public string ConfigDirectory { get; }

        public SdkClientConfigProvider(string configDirectory, IDataProtector dataProtector)
        {
            // A null directory falls back to .tss under the user profile, the same parent as the
            // factory's default key folder.
            ConfigDirectory = configDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tss");
            _dataProtector = dataProtector;
        }

        public bool CredentialsExist()
        {
            return File.Exists(GetPath(CredentialsFile));
        }

        public bool EndpointExists()
        {
            return File.Exists(GetPath(EndpointFile));
        }

        public void SaveEndpoint(string url)
        {
            Write(EndpointFile, url);
        }

        public string LoadEndpoint()
        {
            return EndpointExists() ? File.ReadAllText(GetPath(EndpointFile)) : null;
        }

        public void SaveCredentials(ClientCredentials credentials)
        {
            Write(CredentialsFile, _dataProtector.Protect(JsonSerializer.Serialize(credentials)));
        }

        public ClientCredentials LoadCredentials()
        {
            return CredentialsExist() ? JsonSerializer.Deserialize<ClientCredentials>(_dataProtector.Unprotect(File.ReadAllText(GetPath(CredentialsFile)))) : null;
        }

        public void SaveCacheSettings(CacheSettings settings)
        {
            Write(CacheSettingsFile, JsonSerializer.Serialize(settings));
        }

        public CacheSettings LoadCacheSettings()
        {
            var path = GetPath(CacheSettingsFile);

            // Missing settings mean NoCaching with 0 minutes, so SecretClient neither reads nor
            // writes the cache.
            return File.Exists(path) ? JsonSerializer.Deserialize<CacheSettings>(File.ReadAllText(path)) : new CacheSettings { Strategy = CacheStrategy.NoCaching };
        }

        public void RemoveConfigurations()
        {
            // This check is needed because File.Delete throws when the directory is missing, but
            // not when only the file is absent.
            if (!Directory.Exists(ConfigDirectory))
            {
                return;
            }

            // Only these three files are removed; the cache folder and anything else in the
            // directory stay.
            File.Delete(GetPath(EndpointFile));
            File.Delete(GetPath(CredentialsFile));
            File.Delete(GetPath(CacheSettingsFile));
        }

        private string GetPath(string fileName)
        {
            return Path.Combine(ConfigDirectory, fileName);
        }

        private void Write(string fileName, string content)
        {
            Directory.CreateDirectory(ConfigDirectory);
            File.WriteAllText(GetPath(fileName), content);
        }
    }
}
