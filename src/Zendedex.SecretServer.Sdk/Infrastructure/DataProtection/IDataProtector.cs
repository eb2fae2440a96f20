namespace Zendedex.SecretServer.Sdk.Infrastructure.DataProtection
{
    /// <summary>
    /// Encrypts and decrypts text stored on disk
    /// </summary>
    public interface IDataProtector
    {
        string Protect(string plainText);

        string Unprotect(string protectedText);
    }
}
