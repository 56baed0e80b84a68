/*
 * DIN rail power supply entry. It reuses the general device setup and then overwrites the model
 * number, description and display name.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

public class OneLineDINRailPowerSupply : OneLineDevice
{
    public OneLineDINRailPowerSupply(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
        : base(OneLineItemType.DINRailPowerSupply, positionOnLink, devicePositionOnLink, enclosureDevice, link)
    {
        // Replaces the base model number set by the base constructor with the enclosure device's
        // full BelridorModelNumber.
        this.ModelNumber = enclosureDevice.BelridorModelNumber;
        this.Description = enclosureDevice.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
        this.DisplayName = enclosureDevice.DisplayName;
    }
}
