namespace Zendedex.SecretServer.Sdk.Infrastructure.Clients
{
    /// <summary>
    /// Base of the area clients: they talk to Secret Server through the rest client
    /// </summary>
    public abstract class BaseClient
    {
        protected readonly IRestClient RestClient;

        protected BaseClient(IRestClient restClient)
        {
            RestClient = restClient;
        }
    }
}
