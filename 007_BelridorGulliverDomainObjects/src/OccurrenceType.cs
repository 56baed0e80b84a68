/*
 * Selects all occurrences, value 0, or one by ordinal, First to Fifth as 1 to 5, each with a
 * display-text key.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enum representing the different occurrence types.
    /// </summary>
    public enum OccurrenceType
    {
        /// <summary>
        /// Unknown is -1 with no display key, so a default OccurrenceType is All, not Unknown.
        /// </summary>
        Unknown = -1,
        [I18NInformationAttribute(ResourceConstants.ALL)]
        All = 0,
        [I18NInformationAttribute(ResourceConstants.FIRST)]
        First = 1,
        [I18NInformationAttribute(ResourceConstants.SECOND)]
        Second = 2,
        [I18NInformationAttribute(ResourceConstants.THIRD)]
        Third = 3,
        [I18NInformationAttribute(ResourceConstants.FOURTH)]
        Fourth = 4,
        [I18NInformationAttribute(ResourceConstants.FIFTH)]
        Fifth = 5,
    }
}
