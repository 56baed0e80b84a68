/*
 * Holds the id, display name, file path and suite count of one template, as a plain data holder
 * with no logic.
 */
namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Belridor Defined TemplateData Class.
    /// </summary>
    public class BelridorDefinedTemplateData
    {
        /// <summary>
        /// Gets or sets the TemplateId.
        /// </summary>
        public Guid TemplateId
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the TemplateName.
        /// </summary>
        public string? TemplateName
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the TemplatePath.
        /// </summary>
        public string? TemplatePath
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the NumberOfSuites.
        /// </summary>
        public uint NumberOfSuites
        {
            // Unsigned, so the count can't be negative.
            get; set;
        }
    }
}
