namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class AccessTokenAppOptions: AppOptions
    {
    }
}
