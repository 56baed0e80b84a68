using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    [Serializable]
    public class DatabaseExtractionException : BelridorException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseExtractionException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public DatabaseExtractionException(string message)
            : base(message)
        {
        }
    }
}
