/*
 * Exit codes for the child apps, with high values marking interactive runs and termination.
 */
namespace Zendedex.SecretServer.Client.Constants
{
    internal class ExitCode
    {
        public const int Success = 0;
        public const int Failure = 2;
        public const int Terminate = 9999;
        public const int Interactive = 9998;
    }
}
