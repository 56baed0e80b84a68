/*
 * Kinds of database integrity conflict.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    public enum ConflictType
    {
        /// <summary>
        /// Unknown is 0 and carries no I18NInformation, so it is the default for any unset
        /// ConflictType.
        /// </summary>
        Unknown,
        [I18NInformation(18290)]
        LeafAreaUnderMultipleProcessorSystemConflict,
        [I18NInformation(18311)]
        LinkConflict,
        [I18NInformation(17846)]
        DaylightingGroupConflict,
        [I18NInformation(18312)]
        IRControlGroupConflict,
        [I18NInformation(17873)]
        OccupancyGroupConflict,
        [I18NInformation(18313)]
        SequenceConflict,
        [I18NInformation(18310)]
        AreaTreeStructureConflict
    }
}
