using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class HelloWorldAppOptions : AppOptions
    {
        /// <summary>
        /// Handle for the name option; it stays null until assigned.
        /// </summary>
        public CommandOption Name { get; set; }
    }
}
