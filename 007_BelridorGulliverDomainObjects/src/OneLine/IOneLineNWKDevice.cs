/*
 * A device that reports whether it uses a device-specific power supply and which device that is.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineNWKDevice : IOneLineItem, IOneLineDevice
    {
        bool IsAssignedToDeviceSpecificPowerSupply { get; }
        IOneLineDevice NWKSpecificPowerSupplyDevice{get;}
    }
}
