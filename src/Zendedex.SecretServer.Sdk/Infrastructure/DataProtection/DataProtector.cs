/*
 * Adapts the ASP.NET Core protector to the SDK's string interface and owns the service provider
 * that created it.
 */
namespace Zendedex.SecretServer.Sdk.Infrastructure.DataProtection
{
    /// <summary>
    /// ASP.NET Core data protection behind <see cref="IDataProtector"/>; disposing it flushes its log output
    /// </summary>
    public class DataProtector : IDataProtector, IDisposable
    {
        private readonly Microsoft.AspNetCore.DataProtection.IDataProtector _protector;

        private readonly IDisposable _services;

        public DataProtector(Microsoft.AspNetCore.DataProtection.IDataProtector protector, IDisposable services)
        {
            _protector = protector;
            _services = services;
        }

        public string Protect(string plainText)
        {
            // The common extension encodes the text as UTF-8 and returns the ciphertext as a
            // base64url string.
            return Microsoft.AspNetCore.DataProtection.DataProtectionCommonExtensions.Protect(_protector, plainText);
        }

        public string Unprotect(string protectedText)
        {
            // Throws if the text was not produced with a key from the configured key ring.
            return Microsoft.AspNetCore.DataProtection.DataProtectionCommonExtensions.Unprotect(_protector, protectedText);
        }

        public void Dispose()
        {
            _services.Dispose();
        }
    }
}
