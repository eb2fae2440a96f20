/*
 * Handles the status command by reporting the saved endpoint; it reads only the local config file
 * and neither contacts the server nor checks credentials.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Options;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("status")]
    public class StatusApp : ChildApp<StatusAppOptions>
    {
        private readonly ISdkClientConfigProvider _configurationProvider;

        public StatusApp(ILogger logger, ResourceManager resourceManager, ISdkClientConfigProvider configurationProvider) : base(logger, resourceManager)
        {
            _configurationProvider = configurationProvider;
        }

        public override void OnConfigure(CommandLineApplication app, StatusAppOptions options)
        {
            app.Description = ResourceManager.GetString("status_app_description");
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, StatusAppOptions options, CancellationToken cancellationToken)
        {
            // LoadEndpoint returns null only when the endpoint file is missing; an empty file
            // gives an empty string and counts as connected.
            var endpoint = _configurationProvider.LoadEndpoint();

            // Having no endpoint still returns Success, so the exit status does not signal the
            // missing connection.
            if (endpoint == null)
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("status_app_not_connected"));
                return Success();
            }

            // The resource text is a format string whose first placeholder receives the endpoint
            // exactly as it was saved.
            await app.Out.WriteLineAsync(string.Format(ResourceManager.GetString("status_app_connected_to_endpoint"), endpoint));

            return Success();
        }
    }
}
