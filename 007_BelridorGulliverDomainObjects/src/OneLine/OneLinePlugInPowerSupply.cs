/*
 * Describes a plug-in power supply. On the first read of its outputs, it turns each output that
 * feeds shades into a report output listing the shades and keypads it powers. Shade sequence
 * numbers run on across all outputs, and each powered item is marked as supplied by this object.
 * Keypads are not created here; they are looked up among the control stations already built on the
 * same link, so the link's devices must exist before the outputs are first read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.OneLine;

/// <summary>
/// A OneLinePlugInPowerSupply represents a description of a complete plugin powersupply (ie sivoia control server or common area switch), with sequential number.
/// </summary>
public class OneLinePlugInPowerSupply : OneLineDevice, IOneLinePlugInPowerSupply
{
    /// <summary>
    /// Built lazily by OneLinePowerSupplyOutputs and null until the first read.
    /// </summary>
    private List<IOneLinePowerSupplyOutput> oneLinePowerSupplyOutputs;
    /// <summary>
    /// Kept only until the outputs are built, then set to null so the domain object is no longer
    /// held.
    /// </summary>
    private EnclosureDevice enclosureDevice;
    /// <summary>
    /// Constructs the OneLinePlugInPowerSupply instance.
    /// </summary>
    /// <param name="onelineItemType">One line item type</param>
    /// <param name="enclosureDevice">Power supply enclosure device</param>
    /// <param name="positionOnLink">Logical position on the link</param>
    /// <param name="devicePositionOnLink">Device position on the link</param>
    /// <param name="link">Parent link for this power supply</param>
    public OneLinePlugInPowerSupply(OneLineItemType onelineItemType, EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link) :
        base(onelineItemType, positionOnLink, devicePositionOnLink, enclosureDevice, link)
    {
        this.enclosureDevice = enclosureDevice;
        this.ModelNumber = enclosureDevice.BelridorModelNumber;
        this.DisplayName = enclosureDevice.DisplayName;
    }

    /// <summary>
    /// The output collection for this power supply
    /// </summary>
    public ReadOnlyCollection<IOneLinePowerSupplyOutput> OneLinePowerSupplyOutputs
    {
        get
        {
            if (this.oneLinePowerSupplyOutputs == null)
            {
                oneLinePowerSupplyOutputs = new List<IOneLinePowerSupplyOutput>();
                // Starts once per supply, not once per output. For example, with two outputs
                // feeding two and three shades, the shades are numbered 1 to 2 and 3 to 5. Keypads
                // do not advance the number.
                int shadeSequenceNumber = 1;
                foreach (PowerSupplyOutput powerSupplyOutput in this.enclosureDevice.ObservablePowerSupplyOutputs)
                {
                    if (powerSupplyOutput.IsConnectionShadePowerSupplyOrSupplyingPowerToShade())
                    {
                        List<IOneLineItem> powerDrawingDevices = new List<IOneLineItem>();
                        // Devices are taken in link order, so shade numbers follow their order on
                        // the link.
                        powerSupplyOutput.GetAssignedPowerDrawnDevices().OrderBy(d => d.GetLinkOrder()).ForEach(device => 
                        {
                            if (device.IsShadeEnclosureDevice())
                            {
                                IOneLineItem oneLineShade;
                                if (device.IsWirelessShadeDevice())
                                {
                                    // Wireless shades take the supply's link, while wired shades
                                    // take this supply as their parent.
                                    oneLineShade = new OneLineWirelessShade(OneLineItemType.Shade, shadeSequenceNumber, DevicePositionOnLink.OnlyDeviceOnLink, device as EnclosureDevice, this.Link);
                                }
                                else
                                {
                                    oneLineShade = new OneLineShade(device as EnclosureDevice, shadeSequenceNumber, this);
                                }

                                oneLineShade.PowerSupplyAssignedTo = this;
                                powerDrawingDevices.Add(oneLineShade);
                                shadeSequenceNumber++;
                            }
                            else if (device is ControlStationDevice)
                            {
                                // Looks for the control station on this link that holds an active
                                // device with the same ID. The code below dereferences the result,
                                // so that station must already be present.
                                var oneLineControlStation = Enumerable.FirstOrDefault<IOneLineItem>(OneLineLink.GetAllDevicesOnLink(this.Link.Devices),
                                    oneLineDevice=>oneLineDevice.OneLineItemType == OneLineItemType.ControlStation && ((IOneLineControlStation)oneLineDevice).ControlStationDevices.Any(csd => csd.ID == device.Id && csd.IsActive));

                                // The matching station device, not the station, is marked as
                                // powered by this supply. The whole station is added to the list,
                                // so a station with several powered devices appears once for each
                                // of them.
                                Enumerable.First<IOneLineControlStationDevice>(((IOneLineControlStation)oneLineControlStation).ControlStationDevices,
                                    csd => csd.ID == device.Id).PowerSupplyAssignedTo = this;
                                powerDrawingDevices.Add(oneLineControlStation);
                            }
                        });
                        // Every qualifying output is added, even if no shade or keypad was found
                        // on it, and the third argument is always 0.
                        this.oneLinePowerSupplyOutputs.Add(new OneLinePowerSupplyOutput(powerSupplyOutput, powerDrawingDevices, 0, this));
                    }
                }
                this.enclosureDevice = null;
            }
            // Later reads skip the build and return a read-only view of the cached list.
            return this.oneLinePowerSupplyOutputs.AsReadOnly();
        }
    }

}
