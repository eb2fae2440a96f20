/*
 * Entry point for the tss command line. It builds an Autofac container from the logging, apps and
 * infrastructure modules, then executes the given arguments. Each pass creates a fresh lifetime
 * scope and a fresh CommandLineApplication with the global options and every child app as a
 * subcommand. When -i is given or a command returns Interactive, the loop keeps prompting for
 * further command lines. It stops when a command returns Terminate or Ctrl+C cancels the shared
 * token, and the last pass's code is returned.
 */
using Autofac;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Resources;
using System.Threading;
using Zendedex.SecretServer.Client.Constants;
using Zendedex.SecretServer.Client.Infrastructure.Extensions;
using Zendedex.SecretServer.Client.Modules;
using Zendedex.SecretServer.Sdk.Infrastructure.Extensions;

namespace Zendedex.SecretServer.Client
{
    class Program
    {
        public static int Main(string[] args)
        {
            var cts = new CancellationTokenSource();

            Console.Title = Info.Title;
            // The handler does not set e.Cancel, so the process still terminates after the token
            // is cancelled.
            Console.CancelKeyPress += (s, e) => cts.Cancel();
                        
            var loggerFactory = new LoggerFactory();

            // Modules load when Build runs, so InfrastructureModule reads the process arguments
            // once, before any interactive input.
            var builder = new ContainerBuilder();
            builder.RegisterModule(new LoggingModule(loggerFactory));
            builder.RegisterModule(new AppsModule());
            builder.RegisterModule(new InfrastructureModule());
            
            var result = 0;
            
            using (var container = builder.Build())
            {
                // Declared outside the loop so that interactive mode, once switched on, persists
                // across commands.
                bool isInteractiveActive = false;

                while (!cts.IsCancellationRequested)
                {
                    // Each command gets its own scope, so non-singleton services are created
                    // afresh and disposed with it, while singletons are shared by every pass.
                    using (var scope = container.BeginLifetimeScope("Main"))
                    {
                        var resourceManager = scope.Resolve<ResourceManager>();

                        // The true argument makes unknown arguments fail parsing; with
                        // ClusterOptions off, -kd and -cd are not read as clusters of
                        // single-letter flags.
                        var app = new CommandLineApplication(true)
                        {
                            Name = "tss",
                            ClusterOptions = false,
                            Description = resourceManager.GetString("cli_description"),
                            FullName = resourceManager.GetString("cli_full_name"),
                            ExtendedHelpText = resourceManager.GetString("cli_extended_help_text")
                        };

                        // Options read elsewhere (-q, -kd and -cd by InfrastructureModule, -v by
                        // the check below) are still declared so the parser accepts them.
                        app.Option("-v|--verbose", resourceManager.GetString("is_verbose_description"), CommandOptionType.NoValue);
                        app.Option("-q|--quiet", "Suppress warning messages", CommandOptionType.NoValue);

                        // Checked on the raw args with exact case, so in interactive mode each
                        // typed line decides verbosity for its own errors.
                        var isVerbose = args.Contains("-v") || args.Contains("--verbose");

                        var isInteractiveOption = app.Option("-i|--interactive", resourceManager.GetString("is_interactive_description"), CommandOptionType.NoValue);

                        app.Option("-kd|--key-directory", resourceManager.GetString("key_directory_description"), CommandOptionType.SingleValue);
                        app.Option("-cd|--config-directory", resourceManager.GetString("config_directory_description"), CommandOptionType.SingleValue);

                        app.RegisterChildApps(scope, cts.Token);

                        app.HelpOption("-?|-h|--help");
                        // Runs only when no subcommand matches: with -i it prints the header,
                        // otherwise the help text.
                        app.OnExecute(() =>
                        {                            
                            if (isInteractiveOption.HasValue() == true)
                            {
                                Console.WriteLine(Info.Header);
                            }
                            else
                            {
                                app.ShowHelp();
                            }

                            return ExitCode.Success;
                        });

                        try
                        {
                            result = app.Execute(args);

                            // The break leaves the outer loop, not the prompt loop, and Terminate
                            // is reported as Success.
                            if (result == ExitCode.Terminate)
                            {
                                result = ExitCode.Success;
                                cts.Cancel();
                                break;
                            }

                            // lets have the last command determine if we keep the interactive app running
                            // first time through we will cache this
                            if (isInteractiveActive == false)
                            {
                                // Once true it stays true, so a later command's code cannot end
                                // interactive mode; a throw in the first pass skips this line and
                                // the loop then ends.
                                isInteractiveActive = isInteractiveOption.HasValue() || result == ExitCode.Interactive;
                            }
                            
                            // Emptying args makes the prompt loop below run at least once.
                            args = new string[0];

                            if (isInteractiveActive == true)
                            {
                                // Input that splits into no arguments prompts again; null input,
                                // from end of stream or a cancelled token, is replaced by "exit".
                                while (!args.Any())
                                {
                                    args = (app.TssPrompt(resourceManager.GetString("command_prompt") + " " +  resourceManager.GetString("help_hint") + " -?|-h|--help ", null, cts.Token) ?? "exit").SplitArgs();
                                }

                                // Appending -i marks each typed command as interactive, e.g. a
                                // split of ["status"] becomes ["status", "-i"].
                                args = args.Concat(new string[] { "-i" }).ToArray();
                            }
                        }
                        catch (AggregateException ex)
                        {
                            foreach (var inner in ex.InnerExceptions)
                            {
                                // Each inner exception is printed separately: full text with stack
                                // trace when verbose, otherwise only its message.
                                app.Out.WriteLine(isVerbose ? inner.ToString() : inner.Message);
                            }
                            result = ExitCode.Failure;
                            // With args emptied, an interactive session's next pass runs the root
                            // command with no arguments, which shows help before prompting again.
                            args = new string[0];
                        }
                        catch (Exception ex)
                        {
                            app.Out.WriteLine(isVerbose ? ex.ToString() : ex.Message);
                            result = ExitCode.Failure;
                            args = new string[0];
                        }
                        finally
                        {
                            app = null;
                        }
                    }

                    // Without interactive mode the program runs exactly one command.
                    if (isInteractiveActive == false)
                    {
                        break;
                    }
                }
            }
                        
            return result;
        }
    }
}
