/*
 * Holds a header, a details text and an error flag for validation result notifications. The
 * private setters mean only the constructors assign them, so a message cannot change after
 * creation.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Message container used by validation result notification elements.
    /// </summary>
    public class ValidationMessage
    {
        /// <summary>
        /// Initializes a new instance of the ValidationMessage class.
        /// </summary>
        /// <param name="header">The message header to display bolded on top.</param>
        /// <param name="details">The message details to display below the header.</param>
        /// <param name="isError">Value indicating whether the message details contains an error message.</param>
        public ValidationMessage(string header, string details, bool isError = false)
        {
            // No argument is checked, so a null header or details text is stored as given.
            this.Header = header;
            this.Details = details;
            // isError defaults to false. The one-argument constructor routes here with an empty
            // header, so new ValidationMessage("Name required", true) yields Header "", Details
            // "Name required" and IsError true.
            this.IsError = isError;
        }

        /// <summary>
        /// Initializes a new instance of the ValidationMessage class.
        /// </summary>
        /// <param name="message">The message to display below the header.</param>
        /// <param name="isError">Value indicating whether the message details contains an error message.</param>
        public ValidationMessage(string message, bool isError = false)
            : this(string.Empty, message, isError)
        {
        }

        /// <summary>
        /// Gets the message header.
        /// </summary>
        public string Header { get; private set; }

        /// <summary>
        /// Gets the message details.
        /// </summary>
        public string Details { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the message details contains an error message.
        /// </summary>
        public bool IsError { get; private set; }
    }
}
