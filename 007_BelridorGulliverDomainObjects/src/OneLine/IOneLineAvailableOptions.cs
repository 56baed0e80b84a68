/*
 * A one-line item that also reports which optional model type it offers.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineAvailableOptions : IOneLineItem
    {
        AvailableOptionalModelType AvailableOptionType { get; }
    }
}
