/*
 * Class-level attribute, at most one per class, that carries a single file-extension string for
 * code that reads it from the class.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Class used as Core Attribute that can be used by callers
    /// to specify File extension of the file that needs to be
    /// shipped while sending crash report to acumatica 
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple =false)]
    public class LogFileExtensionAttribute:Attribute
    {
        /// <summary>
        /// Gets or sets the file extension string value
        /// </summary>
        public string LogFileExtensionString { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFileExtensionAttribute"/> class.
        /// </summary>
        /// <param name="logFileExtensionString">File extension string.</param>
        public LogFileExtensionAttribute(string logFileExtensionString)
        {
            // Kept exactly as passed, with no check for null, empty or a leading dot; the private
            // setter makes it read-only after construction.
            this.LogFileExtensionString = logFileExtensionString;
        }
    }
}
