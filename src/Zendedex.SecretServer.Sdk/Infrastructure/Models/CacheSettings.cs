namespace Zendedex.SecretServer.Sdk.Infrastructure.Models
{
    /// <summary>
    /// How secrets are cached; 0 minutes means cached entries never expire
    /// </summary>
    public class CacheSettings
    {
        public short Minutes { get; set; }
        public CacheStrategy Strategy { get; set; }
    }
}
