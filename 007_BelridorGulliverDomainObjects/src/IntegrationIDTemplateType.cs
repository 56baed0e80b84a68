using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration of IntegrationIDTemplate types.
    /// </summary>
    public enum IntegrationIDTemplateType
    {
        /// <summary>
        /// Unknown template type
        /// </summary>
        [I18NInformation(893)]
        Unknown = 0x00,

        /// <summary>
        /// The free form template type. Integration IDs ARE NOT unique.
        /// </summary>
        [I18NInformation(1848)]
        Freeform = 0x01,

        /// <summary>
        /// The Type-Area-Unit template type. Integration IDs ARE unique.
        /// </summary>
        [I18NInformation(1849)]
        TypeAreaUnit = 0x02,
        // members named by 007, written here; numbers not in the first commit
        Radius = 0x3
    }
}
