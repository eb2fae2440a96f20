namespace Zendedex.SecretServer.Sdk.Areas.Secrets.Models
{
    public class SecretItem
    {
        public string FieldName { get; set; }
        public string Slug { get; set; }
        public string ItemValue { get; set; }
    }
}
