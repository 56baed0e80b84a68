/*
 * Marks an internal parent of cross-connection components, giving how many components it holds and
 * the device that owns them.
 */
namespace Belridor.Gulliver.DomainObjects
{
    //Domain objects that contain other cross-connection components - backbox element device, boards, etc
    //Must be implemented by abstract base class because uhje, tgrje, backbox element etc need to implement
    //this but all of them are device types, thus no class hierarchy
    internal interface IComponentParent
    {
        uint NumberOfComponents { get; }

        DomainDeviceBase CommunicationsMasterDevice { get; }
    }
}
