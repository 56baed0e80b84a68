/*
 * Describes a lighting panel for the report. The base class records its link position. The
 * constructor then fills in the switch-leg count, panel size, model number, localized description
 * and load category from the panel device and its parent power panel enclosure. If an LPHB sensor
 * is connected to the device, it also builds an emergency lighting interface entry that refers
 * back to this panel.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine;

/// <summary>
/// OneLine LP Panel representation
/// </summary>
public class OneLineLPPanel : OneLineDevice, IOneLinePanel
{
    /// <summary>
    /// Constructs the LP Panel
    /// </summary>
    /// <param name="enclosureDevice">Enclosure device</param>
    /// <param name="positionOnLink">Logical position on the link</param>
    /// <param name="devicePositionOnLink">Device position on the link</param>
    /// <param name="link">Parent link for this panel</param>
    public OneLineLPPanel(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
        : base(OneLineItemType.LPPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
    {
        // The device's parent is taken as the power panel Enclosure. Size, model number and
        // description all come from that enclosure and its power panel model solution, so the
        // device must sit inside an Enclosure.
        Enclosure parentPowerPanel = enclosureDevice.BelridorParent as Enclosure;
        // Counts the switch legs assigned to this device. The same list decides the load category
        // below.
        this.SwitchLegsCount = enclosureDevice.GetAssignedSwitchLegs().Count;
        this.PanelSize = parentPowerPanel.PowerPanelModelSolution.PanelSize;
        this.ModelNumber = parentPowerPanel.PowerPanelModelSolution.ModelNumber;
        this.Description = parentPowerPanel.GetPowerPanelDescription(EnclosureType.PowerPanel, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
        this.OneLineLoadCategoryType = OneLineUtils.GetLoadCategoryType(enclosureDevice.GetAssignedSwitchLegs());

        // Only the first connected LPHB sensor is used.
        SensorBase emergencyInterfaceSensor = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice).FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.LPHB);
        // EmergencyLightingInterfaceSensor stays null when no such sensor is connected.
        if(emergencyInterfaceSensor!=null)
        {
            EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emergencyInterfaceSensor,this);
        }
        
    }


    /// <summary>
    /// Get the count of all switch legs total on the power panel
    /// </summary>
    public int SwitchLegsCount { get; private set; }

    /// <summary>
    /// Get the panel size
    /// </summary>
    public PowerPanelSize PanelSize { get; private set; }

    /// <summary>
    /// Get the panel type (i.e. American, European, etc.)
    /// </summary>
    public PanelType PanelType { get; private set; }

    /// <summary>
    /// The load category type
    /// </summary>
    public OneLineLoadCategoryType OneLineLoadCategoryType { get; private set; }

    /// <summary>
    /// Gets emergency lighting interface sensor
    /// </summary>
    public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; }
}
