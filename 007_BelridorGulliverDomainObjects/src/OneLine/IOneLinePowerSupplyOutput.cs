/*
 * One output, holding a read-only list of the items it powers.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLinePowerSupplyOutput : IOneLineItem
    {
        ReadOnlyCollection<IOneLineItem> OneLinePowerDrawingItems { get; }
    }
}
