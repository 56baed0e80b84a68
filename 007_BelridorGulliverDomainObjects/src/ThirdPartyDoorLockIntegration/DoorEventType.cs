/*
 * Kind of door event; Open is member zero and the default.
 */
namespace Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration
{
    public enum DoorEventType
    {
        Open,           
        Close
    }
}
