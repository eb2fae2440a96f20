/*
 * Sets up the SDK client on this machine. It stores the server URL, resets the cache settings,
 * registers a new SDK client account with a rule name and an optional onboarding key, and saves
 * the returned credentials. It refuses to run if credentials or an endpoint are already stored,
 * unless -e turns that into a success. Values come from options first and, with -i, from prompts.
 * The endpoint and cache settings are saved before the account is created, so the later failure
 * paths remove the stored configuration again.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Infrastructure.Extensions;
using Zendedex.SecretServer.Client.Options;
using Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Clients;
using Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("init")]
    public class InitializeApp : ChildApp<InitializeAppOptions>
    {
        private readonly ISdkClientConfigProvider _configurationProvider;

        private readonly ISdkClientAccountClient _sdkClientAccountClient;

        public InitializeApp(ILogger logger, ResourceManager resourceManager, ISdkClientConfigProvider configurationProvider, ISdkClientAccountClient sdkClientAccountClient) : base(logger, resourceManager)
        {
            _sdkClientAccountClient = sdkClientAccountClient;
            _configurationProvider = configurationProvider;
        }

        public override void OnConfigure(CommandLineApplication app, InitializeAppOptions options)
        {
            app.Description = ResourceManager.GetString("initialize_app_description");

            options.Url = app.Option("-u|--url <url>", ResourceManager.GetString("initialize_app_url_description"), CommandOptionType.SingleValue);

            options.RuleName = app.Option("-r|--rule-name", ResourceManager.GetString("initialize_app_rule_description"), CommandOptionType.SingleValue);

            options.OnboardingKey = app.Option("-k|--onboarding-key", ResourceManager.GetString("initialize_app_onboarding_key_description"), CommandOptionType.SingleValue);

            options.IfNotExist = app.Option("-e|--if-not-exist", ResourceManager.GetString("initialize_app_if_not_exist_description"), CommandOptionType.NoValue);
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, InitializeAppOptions options, CancellationToken cancellationToken)
        {
            var isInteractive = options.IsInteractive.HasValue();

            // An endpoint without credentials also counts as existing, so init won't overwrite
            // either one.
            var credentialsExists = _configurationProvider.CredentialsExist();

            credentialsExists = credentialsExists || _configurationProvider.EndpointExists();

            if (credentialsExists)
            {
                if (options.IfNotExist.HasValue())
                {
                    await app.Out.WriteLineAsync(ResourceManager.GetString("initialize_app_credentials_exist_ok"));
                    return Success();
                }

                await app.Out.WriteLineAsync(ResourceManager.GetString("initialize_app_credentials_exist_error"));

                return Failure();
            }

            var url = string.Empty;
            if (options.Url.HasValue())
            {
                url = options.Url.Value();
            }
            // Interactive mode re-prompts until the answer parses as an absolute URI. A relative
            // value such as "server/api" fails the check and is asked for again.
            while (isInteractive && (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute)))
            {
                url = await app.SwitchPromptAsync(ResourceManager.GetString("initialize_app_url_prompt"), $"i.e (https://{{secret server url}})", cancellationToken);
            };

            // Without -i no prompt happens, so a missing or relative URL fails here before
            // anything has been saved.
            if (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("initialize_app_url_not_specified"));
                return Failure();
            }

            _configurationProvider.SaveEndpoint(url);

            // Every fresh init starts with NoCaching and 0 minutes. The cache command can change
            // these afterwards.
            var newSettings = new CacheSettings
            {
                Minutes = 0,
                Strategy = CacheStrategy.NoCaching
            };

            _configurationProvider.SaveCacheSettings(newSettings);

            var ruleName = string.Empty;
            if (options.RuleName.HasValue())
            {
                ruleName = options.RuleName.Value();
            }

            while (isInteractive && string.IsNullOrWhiteSpace(ruleName))
            {
                ruleName = await app.SwitchPromptAsync(ResourceManager.GetString("initialize_app_rule_prompt"), null, cancellationToken);
            };

            // Without -i, a missing -r ends the run here. The endpoint and cache settings saved
            // above are removed so that the existence check at the start doesn't refuse the next
            // attempt.
            if (string.IsNullOrWhiteSpace(ruleName))
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("initialize_app_rule_not_specified"));

                // Flush out dirty configs
                _configurationProvider.RemoveConfigurations();

                return Failure();
            }

            // The onboarding key is optional. Without -k and outside interactive mode it stays
            // null and is sent that way.
            var onboardingKey = options.OnboardingKey.HasValue() ? options.OnboardingKey.Value() : default;

            // IsInteractive is set from the same -i flag as the local isInteractive, just before
            // ExecuteAsync runs. Only "Y" or "YES", in any letter case, leads to the key prompt,
            // which then repeats until a non-blank key is entered. Any other answer skips it.
            if (IsInteractive && string.IsNullOrWhiteSpace(onboardingKey))
            {
                var answer = await app.SwitchPromptAsync(ResourceManager.GetString("initialize_app_onboarding_key_prompt"), "[ Y = Yes, N = No ]", cancellationToken);

                if (answer.Equals("Y", StringComparison.OrdinalIgnoreCase) || answer.Equals("YES", StringComparison.OrdinalIgnoreCase))
                {
                    while (string.IsNullOrWhiteSpace(onboardingKey))
                    {
                        onboardingKey = await app.SwitchPromptAsync(ResourceManager.GetString("initialize_app_onboarding_key_prompt2"), "", cancellationToken);
                    }
                }
            }

            // Each run generates a new random ClientId and names the account after the machine.
            // The description records the OS architecture, runtime and process architecture.
            var args = new SdkClientAccountCreateArgs
            {
                ClientId = Guid.NewGuid(),
                Name = Environment.MachineName,
                Description = $"Machine : {Environment.MachineName}, OS : {System.Runtime.InteropServices.RuntimeInformation.OSArchitecture} - {System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription} {System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture}",
                RuleName = ruleName,
                OnboardingKey = onboardingKey
            };

            var response = await _sdkClientAccountClient.CreateSdkClientAccountAsync(args, cancellationToken);
            // On a failed request the status, the response body and a horizontal rule are printed.
            // The saved endpoint and cache settings are removed so a later init isn't refused.
            if (!response.IsSuccessStatusCode)
            {
                await app.Out.WriteLineAsync($"{(int)response.StatusCode} - {response.ReasonPhrase}");
                await app.Out.WriteLineAsync(response.Content);
                await app.WriteHorizonalRuleAsync();

                // Flush out dirty configs
                _configurationProvider.RemoveConfigurations();

                return Failure();
            }

            // The stored ClientId is the server's returned id with "sdk-client-" in front, e.g. a
            // returned id abc is saved as "sdk-client-abc". Credentials are written only after the
            // account was created.
            var newCredentials = new ClientCredentials
            {
                ClientId = "sdk-client-" + response.Model.ClientId,
                ClientSecret = response.Model.ClientSecret
            };

            _configurationProvider.SaveCredentials(newCredentials);

            await app.WriteHorizonalRuleAsync();

            await app.Out.WriteLineAsync(ResourceManager.GetString("initialize_app_complete"));

            return Success();
        }
    }
}
