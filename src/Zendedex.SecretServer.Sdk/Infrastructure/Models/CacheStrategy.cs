/*
 * Order of cache and server lookups that SecretClient follows.
 */
namespace Zendedex.SecretServer.Sdk.Infrastructure.Models
{
    public enum CacheStrategy
    {
        NoCaching = 0,
        ServerThenCache = 1,
        CacheThenServer = 2,
        CacheThenServerAllowExpired = 3
    }
}
