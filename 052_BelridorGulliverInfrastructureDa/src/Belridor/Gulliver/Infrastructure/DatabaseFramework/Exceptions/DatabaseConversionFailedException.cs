/*
 * A BelridorException subclass built from a message alone, used to report a failed database
 * conversion; it has no constructor taking an inner exception.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions
{
    public class DatabaseConversionFailedException : BelridorException
    {
        /// <summary>
        /// Constructor used when an DatabaseConversionFailedException needs to be thrown
        /// </summary>
        public DatabaseConversionFailedException(string message)
            : base(message)
        {

        }
    }
}
