/*
 * Handles the remove command, which deletes the saved endpoint, credentials and cache settings and
 * then the whole secret cache. It acts only after confirmation, given by --confirm or typed at an
 * interactive prompt.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Infrastructure.Extensions;
using Zendedex.SecretServer.Client.Options;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("remove")]
    public class RemoveApp : ChildApp<RemoveAppOptions>
    {
        private readonly ISdkClientConfigProvider _configurationProvider;

        private readonly ICacheClient _cacheClient;

        public RemoveApp(ILogger logger, ResourceManager resourceManager, ISdkClientConfigProvider configurationProvider, ICacheClient cacheClient) : base(logger, resourceManager)
        {
            _configurationProvider = configurationProvider;
            _cacheClient = cacheClient;
        }

        public override void OnConfigure(CommandLineApplication app, RemoveAppOptions options)
        {
            app.Description = ResourceManager.GetString("remove_app_description");

            options.Confirm = app.Option("-c|--confirm", ResourceManager.GetString("remove_app_confirm_description"), CommandOptionType.NoValue);
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, RemoveAppOptions options, CancellationToken cancellationToken)
        {
            var confirmed = options.Confirm.HasValue();

            if (!confirmed && IsInteractive)
            {
                var answer = await app.SwitchPromptAsync(ResourceManager.GetString("remove_app_confirm_promt"), ResourceManager.GetString("remove_app_confirmation"), cancellationToken);

                // Only the exact, case-sensitive answer remove confirms; anything else, Remove
                // included, cancels.
                confirmed = answer == "remove";
            }

            // Without confirmation nothing is deleted; the confirm option's description is printed
            // as a hint and the command fails.
            if (!confirmed)
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("remove_app_confirm_description"));
                return Failure();
            }

            // Settings are removed before the cache is busted; both calls do nothing when their
            // folders are absent.
            _configurationProvider.RemoveConfigurations();
            _cacheClient.Bust();

            return Success();
        }
    }
}
