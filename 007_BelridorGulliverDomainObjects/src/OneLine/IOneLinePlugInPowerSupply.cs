/*
 * A power supply device that exposes its outputs. Each output lists the items drawing power from
 * it.
 */
using System.Collections.ObjectModel;


namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLinePlugInPowerSupply : IOneLineItem, IOneLineDevice
    {
        ReadOnlyCollection<IOneLinePowerSupplyOutput> OneLinePowerSupplyOutputs { get; }
    }
}
