/*
 * Base holder for the interactive and verbose option handles, which stay null until assigned.
 */
using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// Base command line options
    /// </summary>
    public abstract class AppOptions: IAppOptions
    {
        public CommandOption IsInteractive { get; set; }
        public CommandOption IsVerbose { get; set; }
    }
}
