namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    /// <summary>
    /// Keeps encrypted copies of what the server returned, aged by the saved cache settings
    /// </summary>
    public interface ICacheClient
    {
        T Get<T>(string key, bool allowExpired) where T : class;

        void Set<T>(string key, T value);

        void Bust();
    }
}
