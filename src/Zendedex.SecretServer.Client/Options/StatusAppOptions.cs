namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class StatusAppOptions : AppOptions
    {
    }
}
