/*
 * Handles the secret command: one numeric id comes from --secret or from repeated interactive
 * prompts, and the secret is fetched with the optional comment. The selected field or dictionary
 * form is then written to the output option's target.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Infrastructure.Extensions;
using Zendedex.SecretServer.Client.Options;
using Zendedex.SecretServer.Sdk.Areas.Secrets.Clients;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("secret")]
    public class SecretApp : ChildApp<SecretAppOptions>
    {
        private readonly ISecretClient _secretClient;

        public SecretApp(ILogger logger, ResourceManager resourceManager, ISecretClient secretClient) : base(logger, resourceManager)
        {
            _secretClient = secretClient;
        }

        public override void OnConfigure(CommandLineApplication app, SecretAppOptions options)
        {
            app.Description = ResourceManager.GetString("secret_app_description");

            options.SecretId = app.Option("-s|--secret", ResourceManager.GetString("secret_app_secret"), CommandOptionType.SingleValue);

            options.Field = app.Option("-f|--field", ResourceManager.GetString("secret_app_field"), CommandOptionType.SingleValue);

            options.Output = app.Option("-o|--output", ResourceManager.GetString("secret_app_output"), CommandOptionType.SingleValue);

            options.AsDictionary = app.Option("-ad|--as-dictionary", ResourceManager.GetString("secret_app_as_dictionary"), CommandOptionType.NoValue);

            // A comment switches SecretClient to the restricted endpoint; leaving the option out
            // sends null.
            options.Comment = app.Option("-c|--comment", "Comment sent when the secret requires one to be viewed", CommandOptionType.SingleValue);
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, SecretAppOptions options, CancellationToken cancellationToken)
        {
            var secretId = options.SecretId.HasValue() ? options.SecretId.Value() : string.Empty;

            // Non-numeric input keeps the prompt open; a non-interactive run with a bad or missing
            // id falls through to the failure below.
            while (IsInteractive && !int.TryParse(secretId, out _))
            {
                secretId = await app.SwitchPromptAsync(ResourceManager.GetString("secret_app_secret_prompt"), null, cancellationToken);
            }

            if (!int.TryParse(secretId, out var id))
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("missing_secret_id"));
                return Failure();
            }

            // Under the caching strategies, a response served from the cache counts as success
            // here, even after a server failure.
            var response = await _secretClient.GetSecretAsync(id, options.Comment.HasValue() ? options.Comment.Value() : null, cancellationToken);

            // On failure nothing is written to the output.
            if (await app.WriteFailureAsync(response, Logger, ResourceManager, "failed_secret_request"))
            {
                return Failure();
            }

            var result = response.Model.Select(options.Field.HasValue() ? options.Field.Value() : null, options.AsDictionary.HasValue());

            // A null selection is reported as a missing field and fails without writing output.
            if (result == null)
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("missing_secret_field"));
                return Failure();
            }

            // A string result is written unchanged; any other result goes through ToJson first.
            await app.WriteContentAsync(result as string ?? result.ToJson(), options.Output.HasValue() ? options.Output.Value() : null);

            return Success();
        }
    }
}
