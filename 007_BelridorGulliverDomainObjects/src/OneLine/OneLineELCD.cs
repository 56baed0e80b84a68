/*
 * Breaker item under a switch leg. It copies the model details, the parent switch leg's voltage
 * and area, and the wire index of the zone above that switch leg.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

using Belridor.Gulliver.InfoObjects.ModelInfo;

public class OneLineELCD : OneLineItem, IOneLineELCD
{
    public OneLineELCD(ModelInfo modelInfo, IOneLineItem parent, string? inputVoltageofControllingDevice)
        : base(OneLineItemType.ELCD, parent)
    {
        var switchLeg = parent as IOneLineSwitchLeg;
        // Defaults to 1. It takes the zone's index only when the parent is a switch leg whose own
        // parent is a zone.
        this.ConnectionOwnerWireIndex = 1;
        if (switchLeg != null)
        {
            if (switchLeg.Parent is IOneLineZone oneLineItemZone)
            {
                this.ConnectionOwnerWireIndex = oneLineItemZone.ConnectionOwnerWireIndex;
            }
        }

        this.ModelNumber = modelInfo.BelridorModelNumberBase;
        this.ModelAppearanceValue = modelInfo.ModelAppearanceEnumerationValue;
        this.InputVoltageOfParentSwitchleg = switchLeg.Voltage;
        this.InputVoltageofControllingDevice = inputVoltageofControllingDevice;
        // The cast requires the parent to be a concrete OneLineSwitchLeg, because the area data is
        // read from that class.
        OneLineSwitchLeg switchLegDetail = (OneLineSwitchLeg)switchLeg;
        this.AreaId = switchLegDetail.AreaId;
        this.AreaLabel = switchLegDetail.AreaLabel;
    }

    public uint AreaId { get; protected set; }

    public string AreaLabel { get; protected set; }

    public int ConnectionOwnerWireIndex { get; set; }

    public string InputVoltageOfParentSwitchleg { get; private set; }

    public string? InputVoltageofControllingDevice { get; private set; }
}
