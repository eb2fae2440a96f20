/*
 * Implements ILogger as a sink: IsEnabled is false for every level, Log does nothing and
 * BeginScope returns a null scope.
 */
using Microsoft.Extensions.Logging;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Loggers
{
    /// <summary>
    /// A logger that drops everything
    /// </summary>
    public class NoLogger : ILogger
    {
        public IDisposable BeginScope<TState>(TState state) where TState : notnull
        {
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return false;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
        }
    }
}
