/*
 * Handles the multisecret command: the ids come from --secrets or, when interactive, from repeated
 * prompts until the list parses. Each id is fetched in list order without a comment and its field
 * or dictionary form is selected. All results are written together in one call, so any failure
 * ends the command before anything is written.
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
    [CommandName("multisecret")]
    public class MultiSecretApp : ChildApp<MultiSecretAppOptions>
    {
        private readonly ISecretClient _secretClient;

        public MultiSecretApp(ILogger logger, ResourceManager resourceManager, ISecretClient secretClient) : base(logger, resourceManager)
        {
            _secretClient = secretClient;
        }

        public override void OnConfigure(CommandLineApplication app, MultiSecretAppOptions options)
        {
            app.Description = ResourceManager.GetString("multisecret_app_description");

            options.SecretIds = app.Option("-s|--secrets", ResourceManager.GetString("multisecret_app_secret_prompt"), CommandOptionType.SingleValue);

            options.Field = app.Option("-f|--field", ResourceManager.GetString("secret_app_field"), CommandOptionType.SingleValue);

            options.Output = app.Option("-o|--output", ResourceManager.GetString("secret_app_output"), CommandOptionType.SingleValue);

            options.AsDictionary = app.Option("-ad|--as-dictionary", ResourceManager.GetString("secret_app_as_dictionary"), CommandOptionType.NoValue);
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, MultiSecretAppOptions options, CancellationToken cancellationToken)
        {
            var secretIds = options.SecretIds.HasValue() ? options.SecretIds.Value() : string.Empty;

            // Non-interactive runs skip this loop and reach the null check with whatever list was
            // given.
            while (IsInteractive && ParseIds(secretIds) == null)
            {
                secretIds = await app.SwitchPromptAsync(ResourceManager.GetString("multisecret_app_secret_prompt"), "i.e (1,2,3)", cancellationToken);
            }

            var ids = ParseIds(secretIds);

            if (ids == null)
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("missing_secret_ids"));
                return Failure();
            }

            var results = new List<object>();

            foreach (var id in ids)
            {
                // Requests run one after another; a repeated id is fetched again and appears twice
                // in the output.
                var response = await _secretClient.GetSecretAsync(id, null, cancellationToken);

                // The first failed request ends the command and discards the results already
                // collected.
                if (await app.WriteFailureAsync(response, Logger, ResourceManager, "failed_multi_request"))
                {
                    return Failure();
                }

                var result = response.Model.Select(options.Field.HasValue() ? options.Field.Value() : null, options.AsDictionary.HasValue());

                // A null selection is reported as a missing field and also discards every result
                // gathered so far.
                if (result == null)
                {
                    await app.Out.WriteLineAsync(ResourceManager.GetString("missing_secret_field"));
                    return Failure();
                }

                results.Add(result);
            }

            await app.WriteContentAsync(results.ToJson(), options.Output.HasValue() ? options.Output.Value() : null);

            return Success();
        }

        private static int[] ParseIds(string secretIds)
        {
            // Empty entries and surrounding spaces are dropped: " 1, 2,,3 " gives 1, 2 and 3,
            // while "1,x" or an empty string gives null.
            var parts = (secretIds ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            return parts.Length > 0 && parts.All(p => int.TryParse(p, out _)) ? parts.Select(int.Parse).ToArray() : null;
        }
    }
}
