/*
 * Tokenizes a command line string with a small state machine that tracks the quote state and
 * whether a token has begun.
 */
using System.Text;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Splits a command line into arguments at white space; double quotes keep spaces together
        /// </summary>
        public static string[] SplitArgs(this string commandLine)
        {
            var args = new List<string>();
            var current = new StringBuilder();
            var inQuotes = false;
            var hasArg = false;

            // A null command line is treated as empty and gives an empty array.
            foreach (var c in commandLine ?? string.Empty)
            {
                // Quote characters are never copied and cannot be escaped, so a"b c"d becomes the
                // single argument ab cd.
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    // Marking the argument as started keeps empty quotes as an argument: x ""
                    // yields x and an empty string.
                    hasArg = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (hasArg)
                    {
                        args.Add(current.ToString());
                        current.Clear();
                        hasArg = false;
                    }
                }
                else
                {
                    current.Append(c);
                    hasArg = true;
                }
            }

            if (hasArg)
            {
                args.Add(current.ToString());
            }

            return args.ToArray();
        }
    }
}
