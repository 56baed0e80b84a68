/*
 * Reference marker on the diagram that stores a processor count and, optionally, the network it
 * points to.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

public class OneLineDeviceReferenceItem : OneLineItem, IOneLineDeviceReferenceItem
{
    public OneLineDeviceReferenceItem(int processorCount)
        : base(OneLineItemType.DeviceReference) => this.ProcessorCount = processorCount;

    public int ProcessorCount { get; set; }

    public IOneLineGulliverNetwork? AssociatedNetwork { get; set; }
}
