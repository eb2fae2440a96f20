using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// Command line options every command has
    /// </summary>
    public interface IAppOptions
    {
        CommandOption IsInteractive { get; set; }
        CommandOption IsVerbose { get; set; }
    }
}
