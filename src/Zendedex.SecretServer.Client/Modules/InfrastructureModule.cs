/*
 * Registers the client's shared services: a data protector, a resource manager, the config
 * provider and the API clients. It first reads quiet, key-directory and config-directory flags
 * from the raw process arguments. These settings are therefore fixed when the container is built,
 * not when each command is parsed.
 */
using Autofac;
using System;
using System.Linq;
using System.Resources;
using Zendedex.SecretServer.Sdk.Areas.SdkClientAccounts.Clients;
using Zendedex.SecretServer.Sdk.Areas.Secrets.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.Clients;
using Zendedex.SecretServer.Sdk.Infrastructure.DataProtection;
using Zendedex.SecretServer.Sdk.Infrastructure.Factories;
using Zendedex.SecretServer.Sdk.Infrastructure.Providers;
namespace Zendedex.SecretServer.Client.Modules
{
    /// <summary>
    /// The infrastructure module deals with registration of common infrastuture concerns such as clients
    /// </summary>
    public class InfrastructureModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // these options are used by the data protector and the sdk config to determine where to write data
            var args = Environment.GetCommandLineArgs();
            // Null means the flag was not given, and null is then what the factory and the config
            // provider receive.
            string keyDirectory = null;
            string configDirectory = null;
            var suppressWarnings = false;

            for (int a = 0; a < args.Length; a++)
            {
                // Matching here is case-sensitive, unlike the help check below.
                if (args[a] == "-q" || args[a] == "--quiet")
                {
                    suppressWarnings = true;
                }
                                
                // The bound skips a flag in the last position, which has no value after it, and
                // the null check keeps the first occurrence, e.g. -kd a -kd b gives a.
                if (a < args.Length - 1 && keyDirectory == null)
                {
                    if (args[a] == "-kd" || args[a] == "--key-directory")
                    {
                        keyDirectory = args[a + 1];
                    }
                }
                if (a < args.Length - 1 && configDirectory == null)
                {
                    if (args[a] == "-cd" || args[a] == "--config-directory")
                    {
                        configDirectory = args[a + 1];
                    }
                }
            }

            // version and help output need to override a user's command; this is an edge case;
            // when quiet operation has not been requested we want to show data protection initialization events so we simply reloop with -q enabled
            if (suppressWarnings == false)
            {
                // Any argument equal to version, -?, -h or --help after lowercasing also silences
                // warnings, even when it appears as another option's value.
                foreach (var commandInput in args)
                {
                    var input = commandInput.ToLowerInvariant();

                    if (input == "version" || input == "-?" || input == "-h" || input == "--help")
                    {
                        suppressWarnings = true;
                        break;
                    }
                }
            }

            // The lambda runs on first resolve with the values captured above; because it is a
            // singleton, commands typed later in interactive mode cannot change the key directory.
            builder
                .Register(c => DataProtectorFactory.Create(keyDirectory, suppressWarnings))
                .As<IDataProtector>()
                .SingleInstance();

            builder
                .Register(c => {                    
                    return new ResourceManager(typeof(Resources.General));
                })
                .AsSelf()
                .SingleInstance();

            // The string must match the name of SdkClientConfigProvider's constructor parameter
            // for Autofac to pass configDirectory into it.
            builder
                .RegisterType<SdkClientConfigProvider>()
                .As<ISdkClientConfigProvider>()
                .WithParameter("configDirectory", configDirectory)
                .SingleInstance();

            builder
                 .RegisterType<SdkClientAccountClient>()
                 .As<ISdkClientAccountClient>()
                 .SingleInstance();
            
            builder
                .RegisterType<CacheClient>()
                .As<ICacheClient>()
                .SingleInstance();

            // No lifetime is set on this or the next two registrations, so each resolve creates a
            // new instance.
            builder
                .RegisterType<RestClient>()
                .As<IRestClient>();

            builder
                .RegisterType<OAuthClient>()
                .As<IOAuthClient>();

            builder
                 .RegisterType<SecretClient>()
                 .As<ISecretClient>();
                      
            // Scans the SDK assembly for types in Areas namespaces whose names end in Client; any
            // type above that matches is registered again, and Autofac returns the last
            // registration when resolving a single instance.
            builder
                .RegisterTypes(typeof(BaseClient).Assembly.GetTypes())
                .Where(t => t.Namespace.StartsWith("Zendedex.SecretServer.Sdk.Areas.") && t.Name.EndsWith("Client"))
                .AsImplementedInterfaces();
        }
    }
}
