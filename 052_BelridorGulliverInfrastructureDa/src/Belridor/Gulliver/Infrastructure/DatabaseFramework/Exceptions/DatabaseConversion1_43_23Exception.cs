/*
 * A plain Exception subclass with only a default constructor and a message constructor, so it
 * carries no inner exception; callers can catch it by its type, apart from other failures.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions
{
    public class DatabaseConversion1_43_23Exception : Exception
    {
        /// <summary>
        /// Constructor used when an DatabaseConversion1_43_23Exception needs to be thrown
        /// </summary>
        public DatabaseConversion1_43_23Exception()
            : base()
        {
        }

        /// <summary>
        /// Constructor used when an DatabaseConversion1_43_23Exception needs to be thrown
        /// </summary>
        /// <param name="message">Description of the exception to be thrown</param>
        public DatabaseConversion1_43_23Exception(string message)
            : base(message)
        {
        }
    }
}
