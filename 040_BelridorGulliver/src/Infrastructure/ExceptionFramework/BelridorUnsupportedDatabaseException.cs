/*
 * Plain-message exception whose severity is Unknown unless one is given; with no string key,
 * Message returns the text as passed.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class BelridorUnsupportedDatabaseException : BelridorException
    {
        public BelridorUnsupportedDatabaseException(string message) : base(message)
        {

        }

        public BelridorUnsupportedDatabaseException(string message, ExceptionSeverity severity) : base(message, severity)
        {

        }
    }
}
