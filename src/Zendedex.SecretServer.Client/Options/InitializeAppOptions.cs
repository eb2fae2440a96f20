/*
 * Adds handles for a URL, a rule name, an onboarding key and an if-not-exist switch to the
 * inherited interactive and verbose options.
 */
using McMaster.Extensions.CommandLineUtils;

namespace Zendedex.SecretServer.Client.Options
{
    /// <summary>
    /// This application's command line options
    /// </summary>
    public class InitializeAppOptions : AppOptions
    {        
        public CommandOption Url { get; set; }
        public CommandOption RuleName { get; set; }
        public CommandOption OnboardingKey { get; set; }
        public CommandOption IfNotExist { get; set; }
    }
}
