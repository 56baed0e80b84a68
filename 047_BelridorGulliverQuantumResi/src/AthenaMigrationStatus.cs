/*
 * Migration states numbered implicitly from None = 0 to UnAssignedTouchScreenDevice = 14. Only
 * Validating, Importing, Converting, Migrating and Saving carry an I18N text id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum AthenaMigrationStatus
    {
        None,
        InValid,
        Valid,
        NonAthenaSystem,
        [I18NInformation(Id.IDS_VALIDATING)] Validating,
        [I18NInformation(Id.IDS_IMPORTING)] Importing,
        [I18NInformation(Id.IDS_CONVERTING)] Converting,
        [I18NInformation(Id.IDS_MIGRATING)] Migrating,
        Error,
        [I18NInformation(Id.IDS_SAVING)] Saving,
        Completed, UnAssignedProcessor, CrossConnection, MultipleProcessorSystem, UnAssignedTouchScreenDevice
    }
}
