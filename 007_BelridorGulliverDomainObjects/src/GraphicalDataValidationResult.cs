/*
 * Holds the outcome of a graphical data check: a validity flag and an error code.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains the validation result of a graphical data.
    /// </summary>
    public class GraphicalDataValidationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDataValidationResult"/> class.
        /// </summary>
        public GraphicalDataValidationResult()
        {
            // A new result counts as valid; ErrorCode keeps its enum default until a check sets
            // it.
            this.IsValid = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public GraphicalDataErrorCode ErrorCode { get; set; }
    }
}
