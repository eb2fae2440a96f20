/*
 * Request body that SdkClientAccountClient serializes to JSON when it registers a new SDK client
 * account.
 */
namespace Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Models
{
    public class SdkClientAccountCreateArgs
    {
        public Guid ClientId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string RuleName { get; set; }
        public string OnboardingKey { get; set; }
    }
}
