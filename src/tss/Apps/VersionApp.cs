/*
 * Implements the "version" command: OnConfigure sets its description and stores the -f|--full
 * switch on the options object, and ExecuteAsync later reads that switch to decide what to print.
 * Without it only the assembly's numeric version is written; with it the informational version,
 * runtime and OS lines follow. Both paths return Success().
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Client.Options;

namespace Zendedex.SecretServer.Client.Apps
{
    [CommandName("version")]
    public class VersionApp : ChildApp<VersionAppOptions>
    {
        public VersionApp(ILogger logger, ResourceManager resourceManager) : base(logger, resourceManager)
        {
        }

        public override void OnConfigure(CommandLineApplication app, VersionAppOptions options)
        {
            app.Description = ResourceManager.GetString("version_app_description");

            // The switch is kept in options.Full so ExecuteAsync can test it; NoValue makes it a
            // bare flag that HasValue reports as present or absent.
            options.Full = app.Option("-f|--full", ResourceManager.GetString("version_app_full_description"), CommandOptionType.NoValue);
        }

        public override async Task<int> ExecuteAsync(CommandLineApplication app, VersionAppOptions options, CancellationToken cancellationToken)
        {
            var assembly = typeof(VersionApp).Assembly;

            if (!options.Full.HasValue())
            {
                await app.Out.WriteLineAsync(assembly.GetName().Version.ToString());
                return Success();
            }

            // InformationalVersion is a free-form string that can differ from the numeric version
            // printed without --full.
            await app.Out.WriteLineAsync($"Version : {assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion}");
            await app.Out.WriteLineAsync($"Runtime : {RuntimeInformation.FrameworkDescription}");
            await app.Out.WriteLineAsync($"OS : {RuntimeInformation.OSDescription} {RuntimeInformation.OSArchitecture}");

            return Success();
        }
    }
}
