/*
 * Adds field, output, secret-id and comment handles as public fields, and AsDictionary as a
 * property, to the inherited options.
 */
using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class SecretAppOptions : AppOptions
    {
        public CommandOption Field;
        public CommandOption Output;
        public CommandOption SecretId;
        public CommandOption Comment;

        public CommandOption AsDictionary { get; set; }
    }
}
