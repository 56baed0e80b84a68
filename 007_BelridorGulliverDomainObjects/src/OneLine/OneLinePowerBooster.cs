/*
 * Describes a power booster that hangs under a zone. Model number, appearance and interface type
 * come from its model info. The first interface's input voltage and the area ID, label and
 * multiplier are copied from the parent zone. Two flags classify the interface type by comparing
 * it with specific model appearance values.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine;

/// <summary>
/// This represents the one line view of a power booster
/// </summary>
public class OneLinePowerBooster : OneLineItem, IOneLinePowerBooster
{
    /// <summary>
    /// Constructor OneLinePowerBooster
    /// </summary>
    /// <param name="powerBoosterModelInfo">The model info for the physical model</param>
    public  OneLinePowerBooster(ModelInfo powerBoosterModelInfo,IOneLineZone parentZone,bool isEmergency)
        : base(OneLineItemType.PowerBooster)
    {
        // Uses the base model number from the model info.
        this.ModelNumber = powerBoosterModelInfo.BelridorModelNumberBase;
        this.ModelAppearanceValue = powerBoosterModelInfo.ModelAppearanceEnumerationValue;
        this.ParentZone = parentZone;
        this.IsEmergency = isEmergency;
        // A missing appearance falls back to PowerModule.None, so the flag comparisons below
        // always have a value to call Equals on.
        if (powerBoosterModelInfo.ModelAppearance != null)
        {
            this.PowerInterfaceType = (Enum)powerBoosterModelInfo.ModelAppearance;
        }
        else
        {
            this.PowerInterfaceType = ModelAppearanceType.PowerModule.None;
        }
        // The first interface takes the zone's voltage as its input. The second interface's input
        // voltage and the output voltage string both come from the model info.
        this.InputVoltageOfFirstInterface = parentZone.Voltage;
        this.InputVoltageofSecondInterface = OneLineUtils.GetVoltageOfSecondInterface(powerBoosterModelInfo);
        this.Voltage = OneLineUtils.GetInterfaceVoltageString(powerBoosterModelInfo);
        // parentZone must be a OneLineZoneBase, because the area values are read through a direct
        // cast to that type.
        this.AreaId = ((OneLineZoneBase)parentZone).AreaId;
        this.AreaLabel = ((OneLineZoneBase)parentZone).AreaLabel;
        this.AreaMultiplier = ((OneLineZoneBase)parentZone).AreaMultiplier;
    }

    public int BackboxSize { get; private set; }

    public System.Enum PowerInterfaceType { get; private set; }

    public bool IsBCIWBX
    {
        get
        {
            // True only when the interface type equals the Wbx8 power module appearance.
            return this.PowerInterfaceType.Equals(ModelAppearanceType.PowerModule.Wbx8);
        }
    }

    public int AreaMultiplier { get; protected set; }
    public uint AreaId { get; protected set; }
    public string AreaLabel { get; protected set; }
    public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

    public bool IsPHPMLBX
    {
        get
        {
            // True for either of the two load box interface appearances, LoadBoxInterface2 or
            // LoadBoxInterface3, and false for any power module value.
            return this.PowerInterfaceType.Equals(ModelAppearanceType.LoadBox.LoadBoxInterface2) 
                       || this.PowerInterfaceType.Equals(ModelAppearanceType.LoadBox.LoadBoxInterface3);
        }
    }
    public IOneLineZone ParentZone { get; private set; }
    public bool IsEmergency { get; private set; }
    public string InputVoltageOfFirstInterface { get; private set; }
    public string InputVoltageofSecondInterface { get; private set; }
}
