/*
 * Describes a network device on a link. When its power supply output belongs to a device-specific
 * plug-in power supply, it also wraps that supply as a report item of its own. The supply item is
 * built with position -1, marked as the only device on the link and given no link, so it is
 * reached through this device rather than through a link.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.OneLine;

/// <summary>
/// OneLine NWK device representation.
/// </summary>
public class OneLineNWKDevice : OneLineDevice, IOneLineNWKDevice
{
    /// <summary>
    /// Constructs the OneLineNWKDevice instance.
    /// </summary>
    /// <param name="enclosureDevice">Enclosure device</param>
    /// <param name="positionOnLink">Logical position on the link</param>
    /// <param name="oneLinePositionOnLink">Device position on the link</param>
    /// <param name="link">Parent link for this device</param>
    public OneLineNWKDevice(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink oneLinePositionOnLink, IOneLineLink link) :
        base(OneLineItemType.NWK, positionOnLink, oneLinePositionOnLink, enclosureDevice, link)
    {
        if (enclosureDevice.PowerSupplyOutputAssignedTo != null)
        {
            DomainDeviceBase powerSupplyDevice = enclosureDevice.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
            this.IsAssignedToDeviceSpecificPowerSupply = powerSupplyDevice.IsDeviceSpecificPluginPowerSupply;

            // In that case IsAssignedToPowerSupply is cleared. Otherwise it keeps the value set by
            // the base class.
            if(this.IsAssignedToDeviceSpecificPowerSupply)
            {
                this.NWKSpecificPowerSupplyDevice = new OneLineDevice(OneLineItemType.PowerSupplies,-1,DevicePositionOnLink.OnlyDeviceOnLink,powerSupplyDevice,null);
                this.IsAssignedToPowerSupply = false;
            }

        }
    }

    /// <summary>
    /// False when no power supply output is assigned, and NWKSpecificPowerSupplyDevice is then null
    /// as well.
    /// </summary>
    public bool IsAssignedToDeviceSpecificPowerSupply { get; private set; }
    public IOneLineDevice NWKSpecificPowerSupplyDevice { get; private set; }  
}
