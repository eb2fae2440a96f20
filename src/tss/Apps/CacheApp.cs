/*
 * Shows, clears or changes the stored cache settings. Configuration registers four flags.
 * Execution loads the saved settings first and then takes one path: -c prints them, otherwise -b
 * clears the cache, otherwise a strategy and a max age are resolved, saved and echoed back. The
 * strategy and age come from the options or, with -i, from prompts. Values that are absent or
 * don't parse fall back to the loaded settings, so a field the user didn't set keeps its stored
 * value. Any exception is reported as its message and becomes Failure().
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Infrastructure.Extensions;
using Zendedex.SecretServer.Client.Options;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("cache")]
    public class CacheApp : ChildApp<CacheAppOptions>
    {
        private readonly ICacheClient _cacheClient;

        private readonly ISdkClientConfigProvider _configurationProvider;

        public CacheApp(ILogger logger, ResourceManager resourceManager, ISdkClientConfigProvider configurationProvider, ICacheClient cacheClient) : base(logger, resourceManager)
        {
            _configurationProvider = configurationProvider;

            _cacheClient = cacheClient;
        }

        public override void OnConfigure(CommandLineApplication app, CacheAppOptions options)
        {
            app.Description = ResourceManager.GetString("cache_app_description");

            options.Info = app.Option("-c|--current", ResourceManager.GetString("cache_app_info_description"), CommandOptionType.NoValue);

            options.Bust = app.Option("-b|--bust", ResourceManager.GetString("cache_app_bust_description"), CommandOptionType.NoValue);

            options.Age = app.Option("-a|--age", ResourceManager.GetString("cache_app_age_description"), CommandOptionType.SingleValue);

            options.CacheStrategy = app.Option("-s|--strategy", ResourceManager.GetString("cache_app_strategy_description"), CommandOptionType.SingleValue);
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, CacheAppOptions options, CancellationToken cancellationToken)
        {
            try
            {
                var isInteractive = options.IsInteractive.HasValue();

                // This is loaded before the branches because both the info display and the
                // fallback values for strategy and age come from it.
                var existingSettings = _configurationProvider.LoadCacheSettings();

                if (options.Info.HasValue())
                {
                    await ShowInfoAsync(app, existingSettings);
                    return Success();
                }

                if (options.Bust.HasValue())
                {
                    _cacheClient.Bust();
                    return Success();
                }

                var strategy = string.Empty;
                if (options.CacheStrategy.HasValue())
                {
                    strategy = options.CacheStrategy.Value();
                }

                // With -i the prompt repeats until a non-blank answer is given. Without -i a blank
                // strategy is left for the fallback below.
                while (isInteractive && string.IsNullOrWhiteSpace(strategy))
                {
                    strategy = await app.SwitchPromptAsync(ResourceManager.GetString("cache_app_strategy_prompt"), "Never = 0, Server then cache = 1, Cache then server = 2, Cache then server fallback on expired cache = 3", cancellationToken);
                };

                var availableCacheStrategies = Enum.GetValues(typeof(CacheStrategy)).Cast<int>();
                // Only integers matching a defined CacheStrategy value are accepted. For example,
                // "2" maps to the member with value 2, while "9" or "abc" keep the saved strategy.
                var mappedStrategy = int.TryParse(strategy, out var parsedStrategy) && availableCacheStrategies.Contains(parsedStrategy) ? (CacheStrategy)parsedStrategy : existingSettings.Strategy;

                var age = string.Empty;

                if (options.Age.HasValue())
                {
                    age = options.Age.Value();
                }

                // No age is asked for when the resolved strategy is NoCaching, since ShowInfoAsync
                // doesn't display minutes for that strategy.
                while (isInteractive && string.IsNullOrWhiteSpace(age) && mappedStrategy != CacheStrategy.NoCaching)
                {
                    age = await app.SwitchPromptAsync(ResourceManager.GetString("cache_app_age_prompt"), $"1 - {short.MaxValue} or Forever = 0 ", cancellationToken);
                };

                // Age goes through short.TryParse. "30" gives 30 minutes, while "40000" (above
                // 32767) or a blank value keeps the saved minutes. Both fields are set on a new
                // object, so running without -s or -a simply re-saves the current values.
                var newSettings = new CacheSettings
                {
                    Minutes = short.TryParse(age, out var parsedAge) ? parsedAge : existingSettings.Minutes,
                    Strategy = mappedStrategy
                };

                _configurationProvider.SaveCacheSettings(newSettings);

                await ShowInfoAsync(app, newSettings);

                return Success();
            }
            catch (Exception e)
            {
                await app.Out.WriteLineAsync(e.Message);
                return Failure();
            }
        }

        /// <summary>
        /// Prints one line. With NoCaching only the strategy is shown; otherwise the max age
        /// follows, using "minute" for exactly 1 and "minutes" for any other value, including 0.
        /// </summary>
        private async Task ShowInfoAsync(CommandLineApplication app, CacheSettings settings)
        {
            if (settings.Strategy == CacheStrategy.NoCaching)
            {
                await app.Out.WriteLineAsync($"Strategy : {settings.Strategy}");
                return;
            }

            var min = settings.Minutes == 1 ? "minute" : "minutes";
            await app.Out.WriteLineAsync($"Strategy : {settings.Strategy}, Max Age : {settings.Minutes} {min}");
        }
    }
}
