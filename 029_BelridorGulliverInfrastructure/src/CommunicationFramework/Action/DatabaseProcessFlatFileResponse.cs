/*
 * Result codes for a flat-file database request. 9 is unassigned between Busy and
 * IncompatibleDatabase, so casting 9 to this type gives an unnamed value. Unknown sits at 65535,
 * the largest ushort value.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;

public enum DatabaseProcessFlatFileResponse
{
    ObjectActionOk                  = 0,
    ObjectActionBadParameters       = 1,
    ObjectActionAllocationFail      = 2,
    ObjectActionBadType             = 3,
    ObjectActionFlashFail           = 4,
    ObjectActionNonvolatileFail     = 5,
    ObjectActionTimeout             = 6,
    ObjectActionGenericError        = 7,
    ObjectActionBusy                = 8,
    ObjectActionIncompatibleDatabase= 10,
    Unknown                         = 65535
}
