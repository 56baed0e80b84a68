/*
 * Chooses which DataTemplate WPF uses to show an input, output or function option of a piece of
 * equipment. An item is either a bare InputOutputOptionType, judged by its value alone, or an
 * InputOutputAccessor. For an accessor, its Type picks the template, and its Data (the model view
 * it belongs to) refines the choice for outputs and inputs. Every template is a settable property
 * that whoever creates the selector must fill, and WPF then calls SelectTemplate for each item it
 * shows. Checks run from top to bottom, the first match wins, and anything unmatched yields null.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

using static Belridor.Gulliver.InfoObjects.ModelInfo.FamilyTypeExtensionMethods;
using static Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Holds no state beyond the template properties, so one instance can serve any number of
    /// items; it never builds templates itself.
    /// </summary>
    public class InputOutputOptionSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each property below is returned as-is. If one is left unassigned, every item mapped to
        /// it gets null, the same result as an unmatched item.
        /// </summary>
        public DataTemplate OutputTemplate { get; set; }
        public DataTemplate InputTemplate { get; set; }
        public DataTemplate OutputLoop1Template { get; set; }
        public DataTemplate OutputLoop2Template { get; set; }
        public DataTemplate OutputLoop1and2Template { get; set; }
        public DataTemplate BallastSensorInputTemplate { get; set; }
        public DataTemplate WiredSensorInputTemplate { get; set; }
        public DataTemplate WireLessSensorInputTemplate { get; set; }
        public DataTemplate WireLessQSMSensorInputTemplate { get; set; }
        public DataTemplate FunctionTemplate { get; set; }
        public DataTemplate EquipmentLocationShadesOutputTemplate { get; set; }

        /// <summary>
        /// Several properties serve more than one option type. For example, OutputLoop1Template
        /// answers both OutputLoop1 and OutputLoop, and InputTemplate also answers MomentarySwitch
        /// accessors.
        /// </summary>
        public DataTemplate OutputAccessorTemplate { get; set; }
        public DataTemplate OutputLinkZoneTemplate { get; set; }
        public DataTemplate OutputCCOZoneTemplate { get; set; }
        public DataTemplate OutputRelayZoneTemplate { get; set; }
        public DataTemplate FunctionAccessorTemplate { get; set; }
        public DataTemplate HVACOutputZoneAccessorTemplate { get; set; }
        public DataTemplate PalladiomModbusAccessorTemplate { get; set; }
        public DataTemplate PalladiomHVACOutputZoneAccessorTemplate { get; set; }
        public DataTemplate PalladiomHVACInputZoneAccessorTemplate { get; set; }
        public DataTemplate SensorStateAccessorTemplate { get; set; }
        public DataTemplate HVACseeTempSensorAccessorTemplate { get; set; }
        public DataTemplate OutputLoop1SwitchLegTemplate { get; set; }
        public DataTemplate OutputLoopLoadTemplate { get; set; }
        public DataTemplate OutputLoop2SwitchLegTemplate { get; set; }
        public DataTemplate OutputLoopSwitchLegTemplate { get; set; }
        public DataTemplate ControlStationUIAccessorTemplate { get; set; }
        public DataTemplate EnergiPakOutputAccessorTemplate { get; set; }
        public DataTemplate DMXOutputSwitchLegTemplate { get; set; }
        public DataTemplate PhantomHVACZoneOutputTemplate { get; set; }
        public DataTemplate ThirdPartyControllerSettingsTemplate { get; set; }
        public DataTemplate PowerPanelOutputSwitchlegTemplate { get; set; }
        public DataTemplate MaestrosOutputTemplate { get; set; }
        public DataTemplate RemoteMaestrosOutputTemplate { get; set; }
        public DataTemplate StairwellOutputAccessorTemplate { get; set; }
        public DataTemplate NetworkInterfaceAreaAssignmentTemplate { get; set; }
        public DataTemplate ShadeGroupOutputAccessorTemplate { get; set; }
        public DataTemplate QedShadeOutputTemplate { get; set; }
        public DataTemplate QSSliderInputOutputAccesorTemplate { get; set; }
        public DataTemplate InputSensorMultipleAssignmentTemplate { get; set; }
        public DataTemplate CompositeTemplate { get; set; }
        public DataTemplate OutputPowPakZeroTenZoneTemplate { get; set; }
        public DataTemplate GrafikTSliderOutputTemplate { get; set; }
        public DataTemplate DeviceNameTemplate { get; set; }
        public DataTemplate HVACControllertempSensorsAccessorTemplate { get; set; }
        public DataTemplate PoEAssignmentTemplate { get; set; }

        /// <summary>
        /// Returns the template for item; container is never consulted. A bare type and an accessor
        /// are matched by separate chains, so the same option type can map differently in the two
        /// forms. A bare Output always gets OutputTemplate, while an Output accessor may get
        /// EnergiPakOutputAccessorTemplate, OutputPowPakZeroTenZoneTemplate or
        /// OutputAccessorTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This branch handles a bare type: each check names different enum members and returns
            // at once. Types named only in the accessor branch, such as WirelessQSMSensors or
            // Loop1, fall through to the final null when passed bare.
            if (item is InputOutputOptionType type)
            {
                // Input maps straight to InputTemplate here, whereas the accessor branch first
                // looks at the enclosure held in Data.
                if (type.Equals(InputOutputOptionType.Input))
                    return InputTemplate;

                if (type.Equals(InputOutputOptionType.Output) || type.Equals(InputOutputOptionType.SwitchLegOutput))
                    return OutputTemplate;

                // OutputLoop1 and OutputLoop both resolve to OutputLoop1Template; only OutputLoop2
                // gets a template of its own.
                if (type.Equals(InputOutputOptionType.OutputLoop1))
                    return OutputLoop1Template;

                if (type.Equals(InputOutputOptionType.OutputLoop))
                    return OutputLoop1Template;

                if (type.Equals(InputOutputOptionType.OutputLoop2))
                    return OutputLoop2Template;

                // All three ballast sensor input variants share one template, so nothing in the
                // template choice tells them apart.
                if (type.Equals(InputOutputOptionType.BallastSensorInput) || type.Equals(InputOutputOptionType.BallastSensorInput1) || type.Equals(InputOutputOptionType.BallastSensorInput2))
                    return BallastSensorInputTemplate;

                if (type.Equals(InputOutputOptionType.Function))
                    return FunctionTemplate;

                // WiredSensors and WirelessSensors map to the same templates in both branches, so
                // a bare type and an accessor of these types show the same view.
                if (type.Equals(InputOutputOptionType.WiredSensors))
                    return this.WiredSensorInputTemplate;

                if (type.Equals(InputOutputOptionType.WirelessSensors))
                    return WireLessSensorInputTemplate;

                // ShadeOutput, ThirdPartyControllerSettings and PowerPanelOutput are matched only
                // in this branch; as accessor types they reach null.
                if (type.Equals(InputOutputOptionType.ShadeOutput))
                    return this.EquipmentLocationShadesOutputTemplate;

                if (type.Equals(InputOutputOptionType.DMXSwitchLegOutput))
                    return DMXOutputSwitchLegTemplate;

                if (type.Equals(InputOutputOptionType.ThirdPartyControllerSettings))
                    return ThirdPartyControllerSettingsTemplate;

                if (type.Equals(InputOutputOptionType.HVACSeeTempSensorsInput))
                    return HVACseeTempSensorAccessorTemplate;

                if (type.Equals(InputOutputOptionType.PhantomHVACZoneOutput))
                    return PhantomHVACZoneOutputTemplate;

                if (type.Equals(InputOutputOptionType.PowerPanelOutput))
                    return PowerPanelOutputSwitchlegTemplate;

                if (type.Equals(InputOutputOptionType.PoEConnection))
                    return PoEAssignmentTemplate;

                // DeviceName is handled only for a bare type; an accessor with this Type returns
                // null.
                if (type.Equals(InputOutputOptionType.DeviceName))
                    return DeviceNameTemplate;
            }
            else if (item is InputOutputAccessor accessor)
            {
                // This branch handles an accessor with a single if/else-if chain over
                // accessor.Type, so exactly one arm runs. Most arms depend only on Type, and only
                // Output and Input also inspect accessor.Data. A Type that no arm names falls
                // through to the null at the end.
                if (accessor.Type.Equals(InputOutputOptionType.WiredSensors))
                {
                    return this.WiredSensorInputTemplate;

                }
                else if (accessor.Type.Equals(InputOutputOptionType.WirelessSensors))
                {
                    return WireLessSensorInputTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.PoEConnection))
                {
                    return PoEAssignmentTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.WirelessQSMSensors))
                {
                    // WirelessQSMSensors is recognised only on accessors; the bare-type branch has
                    // no arm for it.
                    return WireLessQSMSensorInputTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.GrafikEyeOutput) || accessor.Type.Equals(InputOutputOptionType.StandaloneQSOutput))
                {
                    // GrafikEyeOutput and StandaloneQSOutput accessors share
                    // ControlStationUIAccessorTemplate, whatever their Data holds.
                    return ControlStationUIAccessorTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.StairwellOutput))
                {
                    return StairwellOutputAccessorTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.SliderOutput))
                {
                    return QSSliderInputOutputAccesorTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.Output))
                {
                    // Output accessors pick among three templates by looking at Data. A
                    // ControlStationModelView gets EnergiPakOutputAccessorTemplate when IsPowPack
                    // holds for the FamilyType of the first family category of its first device.
                    // Later devices and categories are not examined.
                    if (accessor.Data is ControlStationModelView && ((accessor.Data as ControlStationModelView).DeviceModelViewCollection[0].ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsPowPack()))
                    { return EnergiPakOutputAccessorTemplate; }
                    // An EnclosureModelView whose enclosure type is IOPowPack48ZeroTenV or
                    // IOPowPack96ZeroTenV gets OutputPowPakZeroTenZoneTemplate instead.
                    if (accessor.Data is EnclosureModelView && ((accessor.Data as EnclosureModelView).ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.IOPowPack48ZeroTenV || (accessor.Data as EnclosureModelView).ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.IOPowPack96ZeroTenV))
                    { return OutputPowPakZeroTenZoneTemplate; }
                    // Everything else, including Data of any other type or null Data, uses
                    // OutputAccessorTemplate.
                    return OutputAccessorTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.Function))
                {
                    return FunctionAccessorTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.Input))
                {
                    // Input accessors get InputSensorMultipleAssignmentTemplate for certain
                    // enclosures and InputTemplate otherwise; Data that is not an
                    // EnclosureModelView always ends at InputTemplate.
                    if (accessor.Data is EnclosureModelView)
                    {
                        EnclosureModelView mv = (EnclosureModelView)accessor.Data;
                        // Order matters here. A PalladiomController enclosure returns
                        // InputTemplate before any device inside it is examined, so even a listed
                        // device type inside it does not switch the choice. RadiRA3JunctionBox
                        // enclosures, and enclosures for which IsEmergencyPanel holds, switch
                        // without looking at their devices.
                        if (mv.EnclosureType == InfoObjects.ModelInfo.EnclosureType.PalladiomController)
                        { return InputTemplate; }
                        else if (mv.EnclosureType == InfoObjects.ModelInfo.EnclosureType.RadiRA3JunctionBox || mv.EnclosureType.IsEmergencyPanel())
                        { return InputSensorMultipleAssignmentTemplate; }
                        else if (mv.DeviceModelViewCollection.Count > 0)
                        {
                            // Otherwise, the first device whose EnclosureDeviceType is in the list
                            // below decides. For example, with devices typed [X, ShadeCore], X
                            // does not match and the loop moves on, then ShadeCore matches and
                            // InputSensorMultipleAssignmentTemplate is returned. With no matching
                            // device, or an empty collection, control reaches InputTemplate.
                            foreach (DeviceModelViewBase dmv in mv.DeviceModelViewCollection)
                            {
                                // Every device must be an EnclosureDeviceModelView: the explicit
                                // cast throws InvalidCastException for any other
                                // DeviceModelViewBase subtype.
                                InfoObjects.ModelInfo.EnclosureDeviceType devType = ((EnclosureDeviceModelView)dmv).EnclosureDeviceInfo.EnclosureDeviceType;
                                if (devType == InfoObjects.ModelInfo.EnclosureDeviceType.RadiRA3QSNWKSubmaster ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.HomeworksAllLoadSubMaster ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.Worksurface3Port0To10VIOP ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.HomeworksHVACMultizoneController ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.PalladiomEnclosureHVACController ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.PalladiomEnclosureHVACZone ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.HomeworksTSliderQS ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.HomeworksTSliderQSLightingInterface ||
                                    devType == InfoObjects.ModelInfo.EnclosureDeviceType.EmergencyDriverPanel
                                    || devType == EnclosureDeviceType.ShadeCore
                                    || devType == EnclosureDeviceType.QsnwkISubmaster || devType == EnclosureDeviceType.QuantumLightingSubmaster || devType == EnclosureDeviceType.LightingInterfaceSubmaster
                                    || devType == EnclosureDeviceType.DevElectrSignalGenerator || devType == EnclosureDeviceType.ECOSYSController || devType == EnclosureDeviceType.SmartModuleSubmaster
                                    || devType == EnclosureDeviceType.InteriorQSWallStation || devType == EnclosureDeviceType.GrafikT)
                                {
                                    // One matching device is enough; the rest of the collection is
                                    // not examined.
                                    return InputSensorMultipleAssignmentTemplate;
                                }
                            }
                        }
                    }
                    // Reached for Data that is not an enclosure, for null Data, and for enclosures
                    // with no matching enclosure type or device.
                    return InputTemplate;
                }
                else if (accessor.Type.Equals(InputOutputOptionType.BallastSensorInput) || accessor.Type.Equals(InputOutputOptionType.BallastSensorInput1) || accessor.Type.Equals(InputOutputOptionType.BallastSensorInput2))
                    return BallastSensorInputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.PalladiomHVACZoneOutput))
                    return PalladiomHVACOutputZoneAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.HVACZoneOutput))
                    return HVACOutputZoneAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.PalladiomModbus))
                    return PalladiomModbusAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.SensorState))
                    return SensorStateAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.HVACSeeTempSensorsInput))
                    return HVACseeTempSensorAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.Loop1))
                    return OutputLoop1SwitchLegTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.Loop2))
                    return OutputLoop2SwitchLegTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.LoadLinkOutput))
                    return OutputLoopLoadTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.Loop3) || accessor.Type.Equals(InputOutputOptionType.Loop4) || accessor.Type.Equals(InputOutputOptionType.Loop5)
                    || accessor.Type.Equals(InputOutputOptionType.Loop6) || accessor.Type.Equals(InputOutputOptionType.Loop7) || accessor.Type.Equals(InputOutputOptionType.Loop8))
                    return OutputLoopSwitchLegTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.DMXSwitchLegOutput) || accessor.Type.Equals(InputOutputOptionType.CompositeDMXSwitchLegOutput))
                    return DMXOutputSwitchLegTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.Link))
                    return OutputLinkZoneTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.Relay))
                    return OutputRelayZoneTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.CCO))
                    return OutputCCOZoneTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.Maestro))
                    return MaestrosOutputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.RemoteMaestroOutput))
                    return RemoteMaestrosOutputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.MonitoredAreasOutput))
                    return NetworkInterfaceAreaAssignmentTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.ShadeGroupOutput))
                    return ShadeGroupOutputAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.OutputLoop1))
                    return OutputLoop1Template;
                else if (accessor.Type.Equals(InputOutputOptionType.OutputLoop))
                    return OutputLoop1Template;
                else if (accessor.Type.Equals(InputOutputOptionType.OutputLoop2))
                    return OutputLoop2Template;
                else if (accessor.Type.Equals(InputOutputOptionType.QedShade))
                    return QedShadeOutputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.CompositeOutput))
                    return CompositeTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.GrafikTSliderOutput))
                    return GrafikTSliderOutputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.SwitchLegOutput))
                    return OutputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.MomentarySwitch))
                    return InputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.PhantomHVACZoneOutput))
                    return PhantomHVACZoneOutputTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.PalladiomHVACControllerInput))
                    return PalladiomHVACInputZoneAccessorTemplate;
                else if (accessor.Type.Equals(InputOutputOptionType.HVACControllerTempSensors))
                    return HVACControllertempSensorsAccessorTemplate;
            }
            // Reached when item is neither an InputOutputOptionType nor an InputOutputAccessor
            // (null included), or when no check matched. The null-forgiving operator only silences
            // nullable warnings, so callers still receive null, which WPF treats as no template
            // selected.
            return null!;
        }
    }
}
