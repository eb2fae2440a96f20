/*
 * Extension methods on CommandLineApplication that add child apps as subcommands and handle
 * console input and output. RegisterChildApps resolves every IChildApp from a lifetime scope and
 * passes each one to AddChild. AddChild names the subcommand from the type's CommandNameAttribute
 * and lets the child configure it with the shared cancellation token. The sync and async prompts
 * print a rule, the question and optional help, then read one console line. WriteContentAsync and
 * WriteFailureAsync report results and failed API responses.
 */
using Autofac;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;
using Zendedex.SecretServer.Sdk.Infrastructure.Models;

namespace Zendedex.SecretServer.Client.Infrastructure.Extensions
{
    public static class CommandLineApplicationExtensions
    {
        public static CommandLineApplication RegisterChildApps(this CommandLineApplication app, ILifetimeScope scope, CancellationToken cancellationToken)
        {
            // Resolving the enumerable yields every registration exposed as IChildApp in this
            // scope; with none registered, no subcommands are added.
            var childApps = scope.Resolve<System.Collections.Generic.IEnumerable<IChildApp>>();

            foreach (IChildApp childApp in childApps)
            {
                app.AddChild(childApp, cancellationToken);
            }

            return app;
        }

        public static CommandLineApplication AddChild<T>(this CommandLineApplication app, T childApp, CancellationToken cancellationToken)
            where T: IChildApp
        {
            // GetType gives the runtime type, so the attribute is read from the concrete child
            // class even when T is only the interface.
            var type = childApp.GetType();

            // A type without CommandNameAttribute leaves nameAttr null, and reading Name below
            // then throws NullReferenceException.
            var nameAttr = type.GetTypeInfo().GetCustomAttribute<CommandNameAttribute>();

            // throwOnUnexpectedArg makes the parser reject arguments the child has not declared
            // instead of collecting them.
            app.Command(nameAttr.Name, a =>
            {
                childApp.Configure(a, cancellationToken);
            }, throwOnUnexpectedArg: true);

            return app;          
        }

        public static Task<string> SwitchPromptAsync(this CommandLineApplication app, string promtText, string promptHelpText, CancellationToken cancellationToken)
        {
            return app.PromptAsync(string.Empty, promtText, promptHelpText, cancellationToken);
        }

        public static Task<string> TssPromtAsync(this CommandLineApplication app, string promtText, string promptHelpText, CancellationToken cancellationToken)
        {
            return app.PromptAsync("tss ", promtText, promptHelpText, cancellationToken);
        }

        public static async Task<string> PromptAsync(this CommandLineApplication app, string promptPrefix, string promtText, string promptHelpText, CancellationToken cancellationToken)
        {
            // A cancelled token skips all output and returns null, the same value Console.ReadLine
            // gives at end of input, so one null check covers both.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            
            await app.WriteHorizonalRuleAsync();
            await app.Out.WriteLineAsync(">> " + promtText);
            if (string.IsNullOrWhiteSpace(promptHelpText) == false)
            {
                await app.Out.WriteLineAsync(">> " + promptHelpText);
            }            
            // Write rather than WriteLine leaves the cursor after the prefix, so the user types on
            // the same line, e.g. after "> tss ".
            await app.Out.WriteAsync("> " + promptPrefix);

            // Input is read from Console.ReadLine, not from app.In, even though the prompt goes to
            // app.Out.
            return Console.ReadLine();
        }

        public static string SwitchPrompt(this CommandLineApplication app, string promptText, string promptHelpText, CancellationToken cancellationToken)
        {
            // A null prefix concatenates as an empty string, so this prints just "> ", like the
            // string.Empty passed by SwitchPromptAsync.
            return app.Prompt(null, promptText, promptHelpText, cancellationToken);
        }

        public static string TssPrompt(this CommandLineApplication app, string promptText, string promptHelpText, CancellationToken cancellationToken)
        {
            return app.Prompt("tss ", promptText, promptHelpText, cancellationToken);
        }

        public static string Prompt(this CommandLineApplication app, string promptPrefix, string promtText, string promptHelpText, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
                                   
            app.WriteHorizonalRule();
            app.Out.WriteLine(">> " + promtText);
            if (string.IsNullOrWhiteSpace(promptHelpText) == false)
            {
                app.Out.WriteLine(">> " + promptHelpText);
            }                        
            app.Out.Write("> " + promptPrefix);

            return Console.ReadLine();
        }

        public static CommandLineApplication WriteHorizonalRule(this CommandLineApplication app)
        {
            app.Out.WriteLine("----------");

            return app;
        }

        public static async Task<CommandLineApplication> WriteHorizonalRuleAsync(this CommandLineApplication app)
        {
            await app.Out.WriteLineAsync("----------");

            return app;
        }

        public static async Task<CommandLineApplication> WriteContentAsync(this CommandLineApplication app, string content, string path = null)
        {
            if (path != null)
            {
                // With a path, the content replaces any existing file there and nothing is written
                // to the output.
                File.WriteAllText(path, content);
            }
            else
            {
                await app.Out.WriteLineAsync(content);
            }

            return app;
        }

        /// <summary>
        /// Writes why a request failed, ending with the named message; returns false when it did not fail
        /// </summary>
        public static async Task<bool> WriteFailureAsync<T>(this CommandLineApplication app, ApiResponse<T> response, ILogger logger, ResourceManager resourceManager, string failedMessageName)
        {
            if (response.IsSuccessStatusCode)
            {
                return false;
            }

            // A 401 prints only the credentials text; it is not logged and is followed by neither
            // the status line nor the failedMessageName text.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                await app.Out.WriteLineAsync(resourceManager.GetString("secret_app_credentials_not_present"));
                return true;
            }

            logger.LogWarning(response.ReasonPhrase);

            // The cast gives the numeric code, e.g. a 404 whose reason phrase is Not Found prints
            // "Status : 404 - Not Found".
            await app.Out.WriteLineAsync($"Status : {(int)response.StatusCode} - {response.ReasonPhrase}");

            // The body is echoed only when it holds non-whitespace text.
            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                await app.Out.WriteLineAsync(response.Content);
            }

            await app.Out.WriteLineAsync(resourceManager.GetString(failedMessageName));

            return true;
        }
    }
}
