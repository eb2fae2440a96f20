namespace Zendedex.SecretServer.Sdk.Areas.Secrets.Models
{
    public class Secret
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<SecretItem> Items { get; set; }
    }
}
