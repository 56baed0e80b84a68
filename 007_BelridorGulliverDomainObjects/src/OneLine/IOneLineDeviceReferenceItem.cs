/*
 * A reference item with a read-only processor count and a settable associated network.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineDeviceReferenceItem : IOneLineItem
    {
        int ProcessorCount { get; }

        IOneLineGulliverNetwork AssociatedNetwork { get; set; }
    }
}
