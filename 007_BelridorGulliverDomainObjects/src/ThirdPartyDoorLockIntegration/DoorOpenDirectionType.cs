/*
 * Side from which a door opens, with explicit values 0 to 2; FromInside is the default.
 */
namespace Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration
{
    public enum DoorOpenDirectionType
    {
        FromInside = 0,       // From Inside
        FromOutside = 1,      // From Outside
        NotApplicable = 2     // Not Applicable
    }
}
