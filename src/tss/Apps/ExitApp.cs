/*
 * Handles the exit command by printing the termination message and returning ExitCode.Terminate.
 * It returns that constant directly instead of going through Success(). As a result the code stays
 * 9999 even with -i, where Success() would give 9998.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Constants;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Options;
using static Zendedex.SecretServer.Client.Constants.Info;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("exit")]
    public class ExitApp : ChildApp<CacheAppOptions>
    {
        public ExitApp(ILogger logger, ResourceManager resourceManager) : base(logger, resourceManager)
        {
        }

        public override void OnConfigure(CommandLineApplication app, CacheAppOptions options)
        {
            app.Description = ResourceManager.GetString("exit_app_description");
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, CacheAppOptions options, CancellationToken cancellationToken)
        {
            await app.Out.WriteLineAsync(ApplicationTerminated);
            return ExitCode.Terminate;
        }
    }
}
