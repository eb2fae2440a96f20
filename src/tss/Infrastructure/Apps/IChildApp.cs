using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Infrastructure.Apps
{
    /// <summary>
    /// A command of the command line application
    /// </summary>
    public interface IChildApp
    {
        void Configure(CommandLineApplication app, CancellationToken cancellationToken);
    }
}
