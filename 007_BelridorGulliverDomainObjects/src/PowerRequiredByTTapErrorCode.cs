/*
 * Error codes for TTap power: None 0, then codes 1 and 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PowerRequiredByTTapErrorCode
    {
        None = 0,
        PowerSupplyingDeviceInTTap = 1,
        InCompatibleDeviceInTTap = 2,
        // members named by 047, written here; numbers not in the first commit
        NoError = 3
    }
}
