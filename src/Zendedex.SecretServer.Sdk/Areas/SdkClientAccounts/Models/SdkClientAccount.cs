/*
 * Credentials the server returns for a newly created SDK client account.
 */
namespace Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Models
{
    public class SdkClientAccount
    {
        public Guid ClientId { get; set; }
        public string ClientSecret { get; set; }
    }
}
