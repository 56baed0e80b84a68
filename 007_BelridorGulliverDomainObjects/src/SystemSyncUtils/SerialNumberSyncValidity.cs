/*
 * Three-level verdict on syncing a serial number: allowed, allowed with warning, or refused.
 */
namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils
{
    public enum SerialNumberSyncValidity
    {
        CanBeSynced,
        SyncWithWarning,
        NotSyncable
    }
}
