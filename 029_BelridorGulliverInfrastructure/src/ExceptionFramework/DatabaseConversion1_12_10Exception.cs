using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Defines the exception which is thrown when error occurs 
    /// while converting database from file version 1_12_10
    /// </summary>
    public class DatabaseConversion1_12_10Exception : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConversion1_12_10Exception"/> class.
        /// </summary>
        public DatabaseConversion1_12_10Exception()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConversion1_12_10Exception"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DatabaseConversion1_12_10Exception(string message)
            : base(message)
        {
        }
    }
}
