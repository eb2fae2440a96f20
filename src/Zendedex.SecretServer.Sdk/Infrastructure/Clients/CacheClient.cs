/*
 * Stores server results as encrypted JSON files, one per key, in a cache folder under the config
 * directory. Entries are aged by each file's last write time, compared against the minutes in the
 * saved settings.
 */
using System.Text.Json;
using Zendedex.SecretServer.Sdk.Infrastructure.DataProtection;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    public class CacheClient : ICacheClient
    {
        private readonly ISdkClientConfigProvider _configProvider;

        private readonly IDataProtector _dataProtector;

        public CacheClient(ISdkClientConfigProvider configProvider, IDataProtector dataProtector)
        {
            _configProvider = configProvider;
            _dataProtector = dataProtector;
        }

        private string CacheDirectory => Path.Combine(_configProvider.ConfigDirectory, "cache");

        public T Get<T>(string key, bool allowExpired) where T : class
        {
            var path = Path.Combine(CacheDirectory, key);

            if (!File.Exists(path))
            {
                return null;
            }

            var minutes = _configProvider.LoadCacheSettings().Minutes;

            // Minutes of 0 or less turn expiry off; with 30 minutes, an entry written at 10:00 UTC
            // is refused after 10:30 unless allowExpired is set.
            if (!allowExpired && minutes > 0 && File.GetLastWriteTimeUtc(path).AddMinutes(minutes) < DateTime.UtcNow)
            {
                return null;
            }

            return JsonSerializer.Deserialize<T>(_dataProtector.Unprotect(File.ReadAllText(path)));
        }

        public void Set<T>(string key, T value)
        {
            Directory.CreateDirectory(CacheDirectory);
            File.WriteAllText(Path.Combine(CacheDirectory, key), _dataProtector.Protect(JsonSerializer.Serialize(value)));
        }

        public void Bust()
        {
            if (Directory.Exists(CacheDirectory))
            {
                // Deletes the whole cache folder recursively, dropping every entry whatever its
                // key or age.
                Directory.Delete(CacheDirectory, true);
            }
        }
    }
}
