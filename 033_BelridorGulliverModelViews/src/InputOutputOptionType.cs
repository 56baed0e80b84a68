/*
 * Defines a closed set of input/output option types as static instances of a type-safe enum, each
 * tagged with an I18NName key. Every instance records a ParentType and a Filter. Roots such as
 * Output, Input, Devices and Function point to themselves, while children point to the root they
 * specialise, so Loop1 through Loop8 and ShadeOutput, for example, all sit under Output. Static
 * fields are initialised in textual order, so a parent must be declared above its children. Label
 * defers to the base class except in one case, and Values lists the instances through the base
 * GetValues.
 */
#nullable disable
namespace Belridor.Gulliver.ModelViews;

using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

public class InputOutputOptionType : TypeSafeEnum
{
    [I18NName(28879)]
    public static InputOutputOptionType MomentarySwitch = new();

    /// <summary>
    /// Output is the parent of most entries below. Static initializers run in textual order, so any
    /// field that passes Output to a constructor must stay below this line, or it would receive a
    /// null ParentType.
    /// </summary>
    [I18NName(132)]
    public static InputOutputOptionType Output = new(InputOutputOptionFilter.ZoneFilter);

    /// <summary>
    /// Many children of Output carry the same I18NName key, 132, so they are told apart by instance
    /// identity, not by that key.
    /// </summary>
    [I18NName(132)]
    public static InputOutputOptionType GrafikEyeOutput = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(132)]
    public static InputOutputOptionType StandaloneQSOutput = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(1642)]
    public static InputOutputOptionType Input = new(InputOutputOptionFilter.SensorAndCeilingDeviceFilter);

    [I18NName(20287)]
    public static InputOutputOptionType Devices = new(InputOutputOptionFilter.WiredDimmersFilter);

    /// <summary>
    /// Maestro is a child of Devices rather than a root, and it is the only instance the Label
    /// override can replace.
    /// </summary>
    [I18NName(20309)]
    public static InputOutputOptionType Maestro = new(Devices, InputOutputOptionFilter.WiredDimmersFilter);

    [I18NName(132)]
    public static InputOutputOptionType QedShade = new(Output);

    [I18NName(132)]
    public static InputOutputOptionType SwitchLegOutput = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(132)]
    public static InputOutputOptionType ShadeOutput = new(Output, InputOutputOptionFilter.ShadeZoneFilter);

    [I18NName(132)]
    public static InputOutputOptionType StairwellOutput = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(132)]
    public static InputOutputOptionType SliderOutput = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(132)]
    public static InputOutputOptionType ShadeGroupOutput = new(Output, InputOutputOptionFilter.ShadeGroupFilter);

    /// <summary>
    /// Sensor input
    /// </summary>
    [I18NName(13815)]
    public static InputOutputOptionType SensorInput = new(Input, InputOutputOptionFilter.SensorFilter);

    [I18NName(17184)]
    public static InputOutputOptionType OutputLoop = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(17182)]
    public static InputOutputOptionType OutputLoop1 = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(17183)]
    public static InputOutputOptionType OutputLoop2 = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(13815)]
    public static InputOutputOptionType OutputLoop1and2 = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(13816)]
    public static InputOutputOptionType BallastSensorInput = new(Input, InputOutputOptionFilter.SensorAndCeilingDeviceFilter);

    [I18NName(17968)]
    public static InputOutputOptionType BallastSensorInput1 = new(Input, InputOutputOptionFilter.SensorAndCeilingDeviceFilter);

    [I18NName(17876)]
    public static InputOutputOptionType BallastSensorInput2 = new(Input, InputOutputOptionFilter.SensorAndCeilingDeviceFilter);

    [I18NName(13929)]
    public static InputOutputOptionType WirelessSensors = new(Input, InputOutputOptionFilter.SensorAndCeilingDeviceFilter);

    [I18NName(13929)]
    public static InputOutputOptionType WirelessQSMSensors = new(Input, InputOutputOptionFilter.WirelessQSMSensors);

    [I18NName(13928)]
    public static InputOutputOptionType WiredSensors = new(Input, InputOutputOptionFilter.SensorAndCeilingDeviceFilter);

    [I18NName(12823)]
    public static InputOutputOptionType Function = new();

    [I18NName(132)]
    public static InputOutputOptionType ZoneControlUI = new(Output);

    /// <summary>
    /// Although named as an output, this instance is a child of Input with SeeTempFilter;
    /// PalladiomHVACZoneOutput, PhantomHVACZoneOutput and MonitoredAreasOutput are likewise
    /// children of Input.
    /// </summary>
    [I18NName(132)]
    public static InputOutputOptionType HVACZoneOutput = new(Input, InputOutputOptionFilter.SeeTempFilter);

    /// <summary>
    /// Palladiom HVAC zone output
    /// </summary>
    [I18NName(25757)]
    public static InputOutputOptionType PalladiomHVACZoneOutput = new(Input, InputOutputOptionFilter.SeeTempFilter);

    [I18NName(30322)]
    public static InputOutputOptionType PalladiomHVACControllerInput = new();

    [I18NName(25927)]
    public static InputOutputOptionType SensorState = new();

    [I18NName(16298)]
    public static InputOutputOptionType HVACSeeTempSensorsInput = new(Input, InputOutputOptionFilter.TempSensorFilter);
    [I18NName(26896)]
    public static InputOutputOptionType Loop1 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(26897)]
    public static InputOutputOptionType Loop2 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(21009)]
    public static InputOutputOptionType Loop3 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(21010)]
    public static InputOutputOptionType Loop4 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(21011)]
    public static InputOutputOptionType Loop5 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(21012)]
    public static InputOutputOptionType Loop6 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(21013)]
    public static InputOutputOptionType Loop7 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(21014)]
    public static InputOutputOptionType Loop8 = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(132)]
    public static InputOutputOptionType DMXSwitchLegOutput = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(17775)]
    public static InputOutputOptionType Relay = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(17776)]
    public static InputOutputOptionType CCO = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(17777)]
    public static InputOutputOptionType Link = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(17801)]
    public static InputOutputOptionType CompositeDMXSwitchLegOutput = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(18915)]
    public static InputOutputOptionType ThirdPartyControllerSettings = new(Output);

    [I18NName(132)]
    public static InputOutputOptionType PhantomHVACZoneOutput = new(Input, InputOutputOptionFilter.SeeTempFilter);

    [I18NName(132)]
    public static InputOutputOptionType PowerPanelOutput = new(Output, InputOutputOptionFilter.SwitchLegFilter);
    /// <summary>
    ///     Maestro Type
    /// </summary>
    [I18NName(20309)] public static InputOutputOptionType RemoteMaestroOutput = new(Output, InputOutputOptionFilter.ZoneFilter);

    /// <summary>
    /// Monitored Areas to Input
    /// </summary>
    [I18NName(21149)]
    public static InputOutputOptionType MonitoredAreasOutput = new(Input, InputOutputOptionFilter.AreaFilter);
    /// <summary>
    /// CompositeOutput is an Output child with SwitchLegFilter, the same parent and filter as
    /// SwitchLegOutput and PowerPanelOutput, and differs from them only as a separate instance.
    /// </summary>
    public static InputOutputOptionType CompositeOutput = new(Output, InputOutputOptionFilter.SwitchLegFilter);

    [I18NName(13138)]
    public static InputOutputOptionType PalladiomModbus = new();

    [I18NName(25757)]
    public static InputOutputOptionType GrafikTSliderOutput = new(Output, InputOutputOptionFilter.ZoneFilter);

    [I18NName(12416)]
    public static InputOutputOptionType DeviceName = new();

    [I18NName(30337)]
    public static InputOutputOptionType HVACControllerTempSensors = new();

    [I18NName(33753)]
    public static InputOutputOptionType PoEConnection = new(InputOutputOptionFilter.PoEConnectableFilter);

    /// <summary>
    /// Despite its name, LoadLinkOutput is a root whose ParentType is itself, not Output, and it
    /// shares I18NName 26896 with Loop1.
    /// </summary>
    [I18NName(26896)]
    public static InputOutputOptionType LoadLinkOutput = new();

    /// <summary>
    /// Label returns base.Label except when this instance is Maestro and the current
    /// GulliverConfiguration ProductType is GrafikEye. The configuration is read on every get, so
    /// the label follows a later product change. RemoteMaestroOutput shares Maestro's I18NName key
    /// but still takes the base path, since it is not Maestro.
    /// </summary>
    public override string Label
    {
        get
        {
            if ((this != Maestro) || (GulliverConfiguration.Instance.ProductType != ProductType.GrafikEye))
            {
                return base.Label;
            }

            // The replacement text is fetched through VisualIdManager with a fixed string key each
            // time the getter runs.
            return VisualIdManager.GetManager().GetString(
                I18NStringKey.Get("equipmentLocations.wiredDimmerAccessor.standaloneQSLabel"));
        }
    }

    /// <summary>
    /// ParentType is fixed at construction. A root's ParentType is itself, so code walking up the
    /// parents stops when ParentType equals the instance.
    /// </summary>
    public InputOutputOptionType ParentType { get; private set; }

    /// <summary>
    /// All constructors are private, so the static fields are the only instances. This one leaves
    /// Filter at its default value and is used by QedShade, ZoneControlUI and
    /// ThirdPartyControllerSettings.
    /// </summary>
    private InputOutputOptionType(InputOutputOptionType parentType)
    {
        this.ParentType = parentType;
    }

    /// <summary>
    /// Builds a root with no filter, as for MomentarySwitch, Function, DeviceName and
    /// LoadLinkOutput.
    /// </summary>
    private InputOutputOptionType()
    {
        this.ParentType = this;
    }

    /// <summary>
    /// Chains to the one-argument constructor, so ParentType is set before Filter.
    /// </summary>
    private InputOutputOptionType(InputOutputOptionType parentType, InputOutputOptionFilter filter)
        : this(parentType)
    {
        this.Filter = filter;
    }

    /// <summary>
    /// Builds a root that still carries a filter, as for Output, Input, Devices and PoEConnection.
    /// </summary>
    private InputOutputOptionType(InputOutputOptionFilter filter)
    {
        this.ParentType = this;
        this.Filter = filter;
    }

    public InputOutputOptionFilter Filter { get; private set; }

    /// <summary>
    /// Values calls GetValues on every read and returns that collection as it is.
    /// </summary>
    public static ICollection<InputOutputOptionType> Values => GetValues<InputOutputOptionType>();
}
