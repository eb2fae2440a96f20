/*
 * Base class for a command. Configure builds a fresh options object, lets the subclass register
 * its own options through OnConfigure, then adds the common flags and help. It also hooks
 * execution so that the interactive and verbose flags are captured before ExecuteAsync is awaited.
 * Success() and Failure() read the captured interactive flag, so they give the intended codes only
 * once execution has started.
 */
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System.Resources;
using Zendedex.SecretServer.Client.Constants;
using Zendedex.SecretServer.Client.Options;

namespace Zendedex.SecretServer.Client.Infrastructure.Apps
{
    public abstract class ChildApp<T> : IChildApp<T> where T : class, IAppOptions, new()
    {
        protected readonly ILogger Logger;
        protected readonly ResourceManager ResourceManager;

        public abstract void OnConfigure(CommandLineApplication app, T options);

        public abstract Task<int> ExecuteAsync(CommandLineApplication app, T options, CancellationToken cancellationToken);

        protected bool IsInteractive { get; set; }

        protected bool IsVerbose { get; set; }

        protected ChildApp(ILogger logger, ResourceManager resourceManager)
        {
            Logger = logger;
            ResourceManager = resourceManager;
        }

        public void Configure(CommandLineApplication app, CancellationToken cancellationToken)
        {
            var options = new T();

            // OnConfigure runs before IsVerbose and IsInteractive are assigned, so a subclass
            // can't read those two options there.
            OnConfigure(app, options);

            options.IsVerbose = app.Option("-v|--verbose", ResourceManager.GetString("is_verbose_description"), CommandOptionType.NoValue);

            options.IsInteractive = app.Option("-i|--interactive", ResourceManager.GetString("is_interactive_description"), CommandOptionType.NoValue);

            // The -q, -kd and -cd options are registered but not kept in the options object, so
            // nothing in this class reads their values.
            app.Option("-q|--quiet", "Suppress warning messages", CommandOptionType.NoValue);

            app.Option("-kd|--key-directory", ResourceManager.GetString("key_directory_description"), CommandOptionType.SingleValue);

            app.Option("-cd|--config-directory", ResourceManager.GetString("config_directory_description"), CommandOptionType.SingleValue);

            app.HelpOption("-?|-h|--help");

            app.OnExecute(async () =>
            {
                IsInteractive = options.IsInteractive.HasValue();
                IsVerbose = options.IsVerbose.HasValue();

                return await ExecuteAsync(app, options, cancellationToken);
            });
        }

        /// <summary>
        /// In interactive mode both Success() and Failure() return ExitCode.Interactive (9998)
        /// instead of 0 or the given code. For example, Failure() gives 2 normally but 9998 with
        /// -i.
        /// </summary>
        public int Success()
        {
            if (!IsInteractive)
            {
                return ExitCode.Success;
            }

            return ExitCode.Interactive;
        }

        public int Failure(int exitCode = ExitCode.Failure)
        {
            if (!IsInteractive)
            {
                return exitCode;
            }

            return ExitCode.Interactive;
        }
    }
}
