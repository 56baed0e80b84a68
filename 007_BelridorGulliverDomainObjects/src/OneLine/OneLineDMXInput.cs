/*
 * DMX input entry for a control station device; only the item type differs from the general device
 * setup.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

public class OneLineDMXInput : OneLineDevice
{
    public OneLineDMXInput(
        ControlStationDevice device,
        int positionOnLink,
        DevicePositionOnLink devicePositionOnLink,
        IOneLineLink link)
        : base(OneLineItemType.DMXInput, positionOnLink, devicePositionOnLink, device, link)
    {
    }
}
