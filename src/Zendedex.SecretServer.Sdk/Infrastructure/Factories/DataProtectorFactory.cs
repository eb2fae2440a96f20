/*
 * Builds a file-backed ASP.NET Core data protector inside its own service provider, then hands
 * that provider to the wrapper so that disposing the wrapper releases it.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Zendedex.SecretServer.Sdk.Infrastructure.DataProtection;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Factories
{
    public static class DataProtectorFactory
    {
        public const string ApplicationName = "tss";

        public static DataProtection.IDataProtector Create(string keyDirectory, bool suppressWarnings)
        {
            // Without a directory, keys are kept in .tss/keys under the user profile.
            var directory = keyDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tss", "keys");

            var services = new ServiceCollection();

            services.AddLogging(logging =>
            {
                // When warnings are suppressed, no logging provider is added; otherwise warnings
                // and above go to the console, all of it on standard error rather than standard
                // output.
                if (!suppressWarnings)
                {
                    logging.SetMinimumLevel(LogLevel.Warning).AddConsole(o => o.LogToStandardErrorThreshold = LogLevel.Trace);
                }
            });

            services
                .AddDataProtection()
                .SetApplicationName(ApplicationName)
                .PersistKeysToFileSystem(new DirectoryInfo(directory));

            var provider = services.BuildServiceProvider();

            return new DataProtector(provider.GetDataProtector(ApplicationName), provider);
        }
    }
}
