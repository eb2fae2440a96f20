/*
 * Requests an OAuth access token through the injected client and writes it to the command's
 * output. The result is turned into the base class's Success() or Failure() code, with the failure
 * output depending on whether the server answered 401 or another error status.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Options;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("token")]
    public class AccessTokenApp : ChildApp<AccessTokenAppOptions>
    {
        private readonly IOAuthClient _oAuthClient;

        public AccessTokenApp(ILogger logger, ResourceManager resourceManager, IOAuthClient oAuthClient) : base(logger, resourceManager)
        {
            _oAuthClient = oAuthClient;
        }

        public override void OnConfigure(CommandLineApplication app, AccessTokenAppOptions options)
        {
            app.Description = ResourceManager.GetString("access_token_app_description");
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, AccessTokenAppOptions options, CancellationToken cancellationToken)
        {
            // The 401 check comes before the general success check so an unauthorized response
            // gets the credentials message instead of the generic status report below.
            var response = await _oAuthClient.GetAccessTokenAsync(cancellationToken);

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                await app.Out.WriteLineAsync(ResourceManager.GetString("secret_app_credentials_not_present"));
                return Failure();
            }

            if (!response.IsSuccessStatusCode)
            {
                Logger.LogWarning(response.ReasonPhrase);

                // Prints the numeric status with its reason phrase, e.g. "Status : 503 - Service
                // Unavailable", before the generic failure message.
                await app.Out.WriteLineAsync($"Status : {(int)response.StatusCode} - {response.ReasonPhrase}");

                await app.Out.WriteLineAsync(ResourceManager.GetString("failed_access_token_request"));

                return Failure();
            }

            // On success only the token itself is written, with no label around it.
            await app.Out.WriteLineAsync(response.Model.AccessToken);

            return Success();
        }
    }
}
