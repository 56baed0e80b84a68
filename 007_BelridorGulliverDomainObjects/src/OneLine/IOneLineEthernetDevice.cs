/*
 * An item with a quantity, a name and the network it belongs to.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineEthernetDevice : IOneLineItem
    {
        int Quantity { get; }

        IOneLineGulliverNetwork AssociatedNetwork { get; }

        string Name { get; }
    }
}
