namespace Zendedex.SecretServer.Sdk.Areas.Secrets.Models
{
    public class RestrictedSecretArgs
    {
        public string Comment { get; set; }
    }
}
