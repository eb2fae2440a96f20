/*
 * Holds the string that AddChild reads from a child app's type to name its subcommand.
 */
using System;

namespace Zendedex.SecretServer.Client.Infrastructure.Attributes
{
    public class CommandNameAttribute : Attribute
    {
        public string Name { get; }

        public CommandNameAttribute(string name)
        {
            Name = name;
        }
    }
}
