/*
 * Adds a settable connection-owner wire index to a one-line item.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IConnectableOneLineItem : IOneLineItem
    {
        int ConnectionOwnerWireIndex { get; set; }
    }
}
