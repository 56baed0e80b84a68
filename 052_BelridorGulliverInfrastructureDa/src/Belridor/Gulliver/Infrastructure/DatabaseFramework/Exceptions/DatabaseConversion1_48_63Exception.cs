/*
 * A plain Exception subclass offering only a default constructor and a message constructor, so no
 * inner exception is carried; its type lets callers catch it separately from other errors.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions
{
    public class DatabaseConversion1_48_63Exception : Exception
    {
        /// <summary>
        /// Constructor used when an DatabaseConversion1_48_63Exception needs to be thrown
        /// </summary>
        public DatabaseConversion1_48_63Exception()
            : base()
        {
        }

        /// <summary>
        /// Constructor used when an DatabaseConversion1_48_63Exception needs to be thrown
        /// </summary>
        /// <param name="message">Description of the exception to be thrown</param>
        public DatabaseConversion1_48_63Exception(string message)
            : base(message)
        {
        }
    }
}
