/*
 * Thrown where a switch meets a value it has no case for (InstallerVersionHelper, for a product type
 * without an installer name pattern): the first commit names MissingCaseException but holds no
 * declaration.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Installer
{
    public class MissingCaseException : Exception
    {
        public MissingCaseException()
            : base("The value has no case in this switch.")
        {
        }
    }
}
