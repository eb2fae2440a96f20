/*
 * Supplies ILogger instances built from the given factory to components through constructor
 * parameters and writable properties. The hooks attach to every registration in the container,
 * including those from other modules. Load registers NoLogger as a singleton under its interfaces.
 */
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Logging;
using System.Linq;
using Zendedex.SecretServer.Sdk.Infrastructure.Loggers;

namespace Zendedex.SecretServer.Client.Modules
{
    /// <summary>
    /// The logging module essentially injects ILogger dependencies
    /// </summary>
    public class LoggingModule : Module
    {
        private readonly ILoggerFactory _loggerFactory;

        public LoggingModule(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// Appending the resolved parameter gives any ILogger constructor parameter a logger named
        /// after the constructor's declaring class; parameters passed by the caller come first in
        /// the union.
        /// </summary>
        protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
        {
            // Handle constructor parameters.
            registration.Preparing += (sender, e) =>
            {
                // Reuses the sequence when it already is an array, avoiding a second enumeration.
                var parameters = e.Parameters as Parameter[] ?? e.Parameters.ToArray();

                e.Parameters = parameters.Union(new[]
                {
                    new ResolvedParameter(
                        (p, c) => p.ParameterType == typeof(ILogger),
                        (p, c) => _loggerFactory.CreateLogger(p.Member.DeclaringType)
                    ),
                });
            };

            // register a logger if the client is looking for one
            registration.Activated += (sender, e) =>
            {
                // After activation, each public, writable, non-indexed ILogger property is set,
                // replacing whatever the constructor left there; the category is the instance's
                // runtime type.
                var type = e.Instance.GetType();

                // Handle properties.
                var properties = type
                    .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                    .Where(p => p.PropertyType == typeof(ILogger) && p.CanWrite && p.GetIndexParameters().Length == 0);

                foreach (var property in properties)
                {
                    property.SetValue(e.Instance, _loggerFactory.CreateLogger(type), null);
                }
            };
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterType<NoLogger>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
    }
}
