using Autofac;
using McMaster.Extensions.CommandLineUtils;
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Zendedex.SecretServer.Client.Infrastructure.Apps;
using Zendedex.SecretServer.Client.Infrastructure.Attributes;

namespace Zendedex.SecretServer.Client.Infrastructure.Extensions
{
    public static class CommandLineApplicationExtensions
    {
        public static CommandLineApplication RegisterChildApps(this CommandLineApplication app, ILifetimeScope scope, CancellationToken cancellationToken)
        {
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
            var type = childApp.GetType();

            var nameAttr = type.GetTypeInfo().GetCustomAttribute<CommandNameAttribute>();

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
            await app.Out.WriteAsync("> " + promptPrefix);

            return Console.ReadLine();
        }

        public static string SwitchPrompt(this CommandLineApplication app, string promptText, string promptHelpText, CancellationToken cancellationToken)
        {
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
                File.WriteAllText(path, content);
            }
            else
            {
                await app.Out.WriteLineAsync(content);
            }

            return app;
        }
    }
}
