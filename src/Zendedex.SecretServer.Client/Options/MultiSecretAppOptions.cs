/*
 * Adds field, output, secret-ids and dictionary option handles; the first three are public fields,
 * not properties like AsDictionary.
 */
using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class MultiSecretAppOptions : AppOptions
    {
        public CommandOption Field;
        public CommandOption Output;
        public CommandOption SecretIds;

        public CommandOption AsDictionary { get; set; }
    }
}
