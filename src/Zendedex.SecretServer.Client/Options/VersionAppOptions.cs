using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class VersionAppOptions : AppOptions
    {
        /// <summary>
        /// Handle for the full option; it stays null until assigned.
        /// </summary>
        public CommandOption Full { get; set; }
    }
}
