/*
 * Exception that a migration step raises when it cannot continue; it carries only a message.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.AthenaMigration
{
    public class CannotProceedWithMigration : BelridorException
    {
        public CannotProceedWithMigration(string message) : base(message)
        {
        }
    }
}
