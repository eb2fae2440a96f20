/*
 * Registers each type in this assembly that closes IChildApp<> under all its interfaces, so child
 * apps need no individual registration.
 */
using Autofac;
using Zendedex.SecretServer.Client.Infrastructure.Apps;

namespace Zendedex.SecretServer.Client.Modules
{
    public class AppsModule: Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterTypes(this.ThisAssembly.GetTypes())
                .AsClosedTypesOf(typeof(IChildApp<>))
                .AsImplementedInterfaces();
        }
    }
}
