/*
 * Adds bust, age, strategy and info option handles to the inherited interactive and verbose ones;
 * each is null until assigned.
 */
using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class CacheAppOptions : AppOptions
    {
        public CommandOption Bust { get; set; }
        public CommandOption Age { get; set; }
        public CommandOption CacheStrategy { get; set; }
        public CommandOption Info { get; set; }

    }
}
