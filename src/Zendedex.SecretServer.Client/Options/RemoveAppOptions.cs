using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class RemoveAppOptions : AppOptions
    {
        /// <summary>
        /// Handle for the confirm option; it stays null until assigned.
        /// </summary>
        public CommandOption Confirm { get; set; }
    }
}
