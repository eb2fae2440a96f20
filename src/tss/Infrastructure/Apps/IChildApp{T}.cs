using Zendedex.SecretServer.Client.Options;

namespace Zendedex.SecretServer.Client.Infrastructure.Apps
{
    /// <summary>
    /// A command with its own options
    /// </summary>
    public interface IChildApp<T> : IChildApp where T : class, IAppOptions, new()
    {
    }
}
