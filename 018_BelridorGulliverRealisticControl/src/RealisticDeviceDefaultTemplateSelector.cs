/*
 * Picks the WPF DataTemplate used to draw each device in the realistic view. It works from the
 * device's model info and looks at four things in a fixed order. First comes the first sensor's
 * type, and for occupancy-style sensors also its mounting. Next come the control-station device
 * class and, for some classes, the first product family. Then comes the control-station device
 * type, and the enclosure type is used only when there is no control-station info. Every candidate
 * template is a settable property that is filled in before use, and the only behaviour is
 * SelectTemplate reading those properties. Any device that no branch recognises gets
 * TemporaryDeviceImagesTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

///<summary>
///  This namespace contains classes required for the construction of the Realistic Control UI component of Maestro.
///</summary>
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// WPF calls SelectTemplate once for each item it displays. The selector has no state except
    /// the template properties below. A property left unassigned is null, and that null is returned
    /// as-is for every device that maps to it, so the matching device shows no template.
    /// </summary>
    public class RealisticDeviceDefaultTemplateSelector : DataTemplateSelector
    {
        #region properties

        /// <summary>
        /// Returned only for the station type Sta_NullStationDevice.
        /// </summary>
        public DataTemplate RealisticBlankDeviceTemplate { get; set; }

        /// <summary>
        /// Serves as the fallback for the nine keypad device classes when the first family matches
        /// none of the specific family checks. It is also used for the station type
        /// Sta_SeeTouchGRXKeypad.
        /// </summary>
        public DataTemplate RealisticSeeTouchKeypadTemplate { get; set; }

        public DataTemplate RealisticShade4ButtonTemplate { get; set; }

        public DataTemplate RealisticGrafikTTemplate { get; set; }

        /// <summary>
        /// Chosen only for device class Pwd_01020101 when the first family is
        /// HWQS_SeeTouchCustomKeypad. The same family under the keypad device-class group gets
        /// RealisticSeeTouchCustomKeypadTemplate instead, so the device class decides between the
        /// two.
        /// </summary>
        public DataTemplate RealisticEuroSeeTouchCustomTemplate { get; set; }

        /// <summary>
        /// Chosen only within the keypad device-class group when the first family is
        /// HWQS_SeeTouchCustomKeypad.
        /// </summary>
        public DataTemplate RealisticSeeTouchCustomKeypadTemplate { get; set; }

        /// <summary>
        /// Chosen for the keypad device-class group when the first family is HWI_Architrave or
        /// HWQS_Architrave. This is the first family check made, so it wins over every later one.
        /// </summary>
        public DataTemplate RealisticArchitraveKeypadTemplate { get; set; }

        /// <summary>
        /// Chosen for the keypad device-class group when the first family is HWI_M_Architrave or
        /// HWQS_M_Architrave.
        /// </summary>
        public DataTemplate RealisticLargeArchitraveKeypadTemplate { get; set; }

        /// <summary>
        /// Shared by thirteen station types, covering the dimmer, relay, fan, ELV, FV, wireless and
        /// two-position variants.
        /// </summary>
        public DataTemplate RealisticMaestroTemplate { get; set; }

        public DataTemplate RealisticMaestroTableTopTemplate { get; set; }

        public DataTemplate RealisticPowerPackRelayTemplate { get; set; }

        public DataTemplate RealisticTableTopKeypadTemplate { get; set; }

        public DataTemplate RealisticPlugInDimmerTemplate { get; set; }

        public DataTemplate RealisticInLineDeviceTemplate { get; set; }

        public DataTemplate RealisticVisorTemplate { get; set; }

        /// <summary>
        /// Reached two ways: through the station type Sta_VisorControlReceiver, and through the
        /// enclosure type Rdt_VCRX12 when there is no control-station info.
        /// </summary>
        public DataTemplate RealisticVisorReceiverTemplate { get; set; }

        public DataTemplate RealisticPicoTemplate { get; set; }

        /// <summary>
        /// Reached two ways: an occupancy-style sensor with CeilingMounted mounting, or the station
        /// types Sta_CeilingOccupancyWallSwitch and Sta_CeilingOccupancyReceptacle.
        /// </summary>
        public DataTemplate RealisticCeilingMountOccSensorTemplate { get; set; }

        /// <summary>
        /// Covers three sensor mountings: WallMounted, MotionCorridorSensor and ClipOnDoor.
        /// </summary>
        public DataTemplate RealisticWallMountOccSensorTemplate { get; set; }

        /// <summary>
        /// Covers the Surface and CeilingAnchorRail sensor mountings.
        /// </summary>
        public DataTemplate RealisticSurfaceMountOccSensorTemplate { get; set; }

        /// <summary>
        /// Used for the CorridorSensor mounting. Note that MotionCorridorSensor goes to the
        /// wall-mount template instead.
        /// </summary>
        public DataTemplate RealisticHighBayEndMountOccSensorTemplate { get; set; }

        public DataTemplate RealisticUnusualOccSensorTemplate { get; set; }

        /// <summary>
        /// Returned only for a Daylight sensor whose control-station device class is Set_18020101.
        /// Other daylight sensors carry on to the device-class and station-type checks.
        /// </summary>
        public DataTemplate RealisticUnusualDaylightSensorTemplate { get; set; }

        /// <summary>
        /// Used for the three GrafikEye pane device classes only while
        /// RealisticGrafikEyeEditTemplate is null. It is always used for the station type
        /// Sta_GrafikEye.
        /// </summary>
        public DataTemplate RealisticGrafikEyeTemplate { get; set; }

        /// <summary>
        /// Whenever this is non-null it takes priority for the three GrafikEye pane device classes.
        /// It has no effect on the station type Sta_GrafikEye.
        /// </summary>
        public DataTemplate RealisticGrafikEyeEditTemplate { get; set; }

        /// <summary>
        /// The starting value of SelectTemplate's result. It is returned for any device with model
        /// info that no sensor, device-class, station-type or enclosure case claims.
        /// </summary>
        public DataTemplate TemporaryDeviceImagesTemplate { get; set; }

        public DataTemplate RealisticAccessoryTemplate { get; set; }

        public DataTemplate RealisticEuroSeeTouchTemplate { get; set; }

        public DataTemplate RealisticHWIEuroSeeTouchTemplate { get; set; }

        public DataTemplate RealisticEcoSystemKeypadTemplate { get; set; }

        public DataTemplate RealisticWallboxPowerModuleTemplate { get; set; }

        public DataTemplate RealisticSeeTempKeypadTemplate { get; set; }

        public DataTemplate RealisticPalladiomThermostatTemplate { get; set; }

        public DataTemplate RealisticHWQSPalladiomThermostatTemplate { get; set; }

        public DataTemplate RealisticThirdPartyThermostatTemplate { get; set; }

        /// <summary>
        /// Reached two ways: a sensor of type Temperature, or the station type
        /// Sta_PalladiomTempSensor.
        /// </summary>
        public DataTemplate RealisticTempSensorTemplate { get; set; }

        /// <summary>
        /// Reached through device classes Pwd_0B010101 and Pwd_0B050101, and through the enclosure
        /// type Rdt_HVACInterface.
        /// </summary>
        public DataTemplate RealisticHVACControllerTemplate { get; set; }

        /// <summary>
        /// Shared by six station types, including the shade, gateway, ballast and serial-interface
        /// types.
        /// </summary>
        public DataTemplate RealisticShadeTemplate { get; set; }

        /// <summary>
        /// Reached through device class Pwd_05010101, or through the enclosure type Rdt_Repeater
        /// when there is no control-station info.
        /// </summary>
        public DataTemplate RealisticMainRepeaterTemplate { get; set; }

        /// <summary>
        /// Reached through device class Pwd_05020101, or through the enclosure type Rdt_AuxRepeater
        /// when there is no control-station info.
        /// </summary>
        public DataTemplate RealisticAuxRepeaterTemplate { get; set; }

        public DataTemplate RealisticAuxWirelessRepeaterTemplate { get; set; }

        public DataTemplate RealisticProcessorTemplate { get; set; }

        public DataTemplate RealisticQSIOTemplate { get; set; }

        public DataTemplate RealisticRFIOTemplate { get; set; }

        public DataTemplate RealisticHWICCITemplate { get; set; }

        public DataTemplate RealisticHWICCOTemplate { get; set; }

        public DataTemplate RealisticWallboxClosureInterfaceTemplate { get; set; }

        public DataTemplate RealisticRPMTemplate { get; set; }

        public DataTemplate RealisticFilterChokeTemplate { get; set; }

        public DataTemplate RealisticQSEthernetControlInterfaceTemplate { get; set; }

        public DataTemplate RealisticQSShadePanelTemplate { get; set; }

        public DataTemplate RealisticQSLinkPowerSupplyTemplate { get; set; }

        public DataTemplate RealisticVenetianBlindsTemplate { get; set; }

        public DataTemplate RealisticNonGangableAccessoryTemplate { get; set; }

        public DataTemplate RealisticQSKeyswitchTemplate { get; set; }

        public DataTemplate RealisticStairwellFixtureDeviceTemplate { get; set; }

        /// <summary>
        /// Reached two ways: a sensor of type RfShadow, or the station type Sta_ServiceMonitor.
        /// </summary>
        public DataTemplate RealisticRFShadowSensorTemplate { get; set; }

        /// <summary>
        /// Chosen for the keypad device-class group when the first family is HWI_SeeTouchKeypad,
        /// HWQS_SeeTouchKeypad, HWI_LargeButtonKeypad or HWQS_SeeTouchGRX.
        /// </summary>
        public DataTemplate RealisticHWISeeTouchKeypadTemplate { get; set; }

        public DataTemplate RealisticHWILargeButtonKeypadTemplate { get; set; }

        public DataTemplate RealisticHWISlimButtonKeypadTemplate { get; set; }

        public DataTemplate RealisticHWIEuropeanKeypadTemplate { get; set; }

        public DataTemplate RealisticPowerPackTemplate { get; set; }

        public DataTemplate RealisticHybridRepeaterTemplate { get; set; }

        public DataTemplate RealisticRelaySoftSwitchTemplate { get; set; }

        public DataTemplate RealisticCCOModuleTemplate { get; set; }

        public DataTemplate RealisticZeroToTenModuleTemplate { get; set; }

        public DataTemplate RealisticCCODaylightPackageTemplate { get; set; }

        public DataTemplate RealisticEnergiTriPakHubTemplate { get; set; }

        public DataTemplate RealisticPalladiomAccessoriesTemplate { get; set; }

        public DataTemplate RealisticGrafikTHybridKeypadTemplate { get; set; }

        public DataTemplate RealisticConnectBridgeTemplate { get; set; }

        public DataTemplate RealisticNovaWallboxDimmerSwitchTemplate { get; set; }

        public DataTemplate RealisticDivaWallboxDimmerTemplate { get; set; }

        public DataTemplate RealisticDarterTemplate { get; set; }

        public DataTemplate RealisticDarterKeypadTemplate { get; set; }

        public DataTemplate RealisticDarterHybridKeypadTemplate { get; set; }

        public DataTemplate RealisticViertiKeypadTemplate { get; set; }

        public DataTemplate RealisticViertiHybridKeypadTemplate { get; set; }

        public DataTemplate RealisticViertiHybridSwitchTemplate { get; set; }

        public bool IsEditGrafikEye { get; set; }
        #endregion

        #region methods

        /// <summary>
        /// Resolves the template in stages, and the first stage that returns wins. Sensor info is
        /// checked first, then the control-station device class, then the control-station device
        /// type. The enclosure type is consulted only when ControlStationDeviceInfo is null. Stages
        /// that match nothing fall through to the next stage, and if nothing matches at all the
        /// placeholder is returned. A null device or null ModelInfo yields null rather than the
        /// placeholder.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Assigned and read only inside the default branch of the device-class switch. The
            // initial value is a starting value that no other path reads.
            ControlStationDeviceType controlStationDeviceType = ControlStationDeviceType.Sta_Undefined;
            // This is an explicit cast. A null item stays null and is handled by the guard below,
            // but a non-null item that does not implement IDeviceModel throws
            // InvalidCastException.
            IDeviceModel device = (IDeviceModel)item;
            // Branches that assign here and break end at the single return near the bottom of the
            // method. Any path that assigns nothing therefore returns this placeholder.
            var template = TemporaryDeviceImagesTemplate;

            // Without a device and its model info there is nothing to classify, so the method
            // skips to its final return of null.
            if (device != null && device.ModelInfo != null)
            {
                // Sensor info takes precedence over everything else. For example, a device whose
                // first sensor is Temperature returns RealisticTempSensorTemplate even if its
                // control-station device class would pick a keypad template.
                if (device.ModelInfo.FirstSensorInfo != null)
                {
                    SensorInfo sensorInfo = device.ModelInfo.FirstSensorInfo;
                    SensorTypes sensorType = sensorInfo.SensorTypes;

                    // Sensor types not listed here, and listed cases that end in break, leave this
                    // switch without returning and continue into the control-station checks.
                    switch (sensorType)
                    {
                        case SensorTypes.InteliBulb:
                        case SensorTypes.OccupancySensing:
                        case SensorTypes.CeilingMountedBasic:
                        case SensorTypes.CeilingMountedAdvanced:
                            // For these four sensor types the mounting decides the picture. A
                            // mounting not listed below reaches the break and falls on to the
                            // device-class checks.
                            switch (sensorInfo.SensorMountingType)
                            {
                                case SensorMountingType.CeilingMounted:
                                    return RealisticCeilingMountOccSensorTemplate;

                                case SensorMountingType.WallMounted:
                                case SensorMountingType.MotionCorridorSensor:
                                case SensorMountingType.ClipOnDoor:
                                    return RealisticWallMountOccSensorTemplate;

                                case SensorMountingType.Surface:
                                case SensorMountingType.CeilingAnchorRail:
                                    return RealisticSurfaceMountOccSensorTemplate;

                                case SensorMountingType.CorridorSensor:
                                    return RealisticHighBayEndMountOccSensorTemplate;

                                case SensorMountingType.Unusual:
                                    return RealisticUnusualOccSensorTemplate;
                            }
                            // An occupancy-style sensor with an unlisted mounting is not given up
                            // on here; the device-class and station-type switches below still get
                            // a chance to match it.
                            break;

                        case SensorTypes.LightLevel:
                            // ControlStationDeviceInfo can be null at this point, which is why it
                            // is checked before its device class is read.
                            ControlStationDeviceInfo deviceInfo = device.ModelInfo.ControlStationDeviceInfo;
                            // For example, a Daylight sensor on a device of class Set_18020101
                            // returns the unusual daylight template. The same sensor on any other
                            // class, or with no control-station info, breaks out and continues.
                            if (deviceInfo != null && deviceInfo.DeviceClassType == DeviceClass.Set_18020101)
                                return RealisticUnusualDaylightSensorTemplate;
                            break;

                        case SensorTypes.Temperature:
                            return RealisticTempSensorTemplate;

                        case SensorTypes.RFShadowSensor:
                            return RealisticRFShadowSensorTemplate;

                        case SensorTypes.CCODaylightPackage:
                            return RealisticCCODaylightPackageTemplate;
                    }
                }

                // Reached only when the sensor stage returned nothing. When this info is missing,
                // the enclosure branch further down is tried instead.
                if (device.ModelInfo.ControlStationDeviceInfo != null)
                {
                    // The device class is checked before the station type. A station type is
                    // consulted only for classes that reach the default case.
                    switch (device.ModelInfo.ControlStationDeviceInfo.DeviceClassType)
                    {
                        case DeviceClass.Pwd_01010101: //HWI_Architrave / HWI_SeeTouchKeypad / HWI_LargeButtonKeypad / HWI_SlimButtonKeypad / HWI_EuropeanKeypad
                        case DeviceClass.Pwd_01030101: //QS_SeeTouchGRX
                        case DeviceClass.Pwd_01080101: //HWQS_SeeTouchGRX
                        case DeviceClass.Pwd_010C0101: //HWI_LargeArchitrave
                        case DeviceClass.Pwd_01160101: //HWI_8_Button_Architrave / Maestro_8_Button_Architrave
                        case DeviceClass.Pwd_01170101: //HWQS_SeeTouch
                        case DeviceClass.Pwd_01180101: //HWQS_LargeButtonKeypad
                        case DeviceClass.Pwd_011A0101: //HWQS_SlimButtonKeypad
                        case DeviceClass.Pwd_011C0101: //HWQS_EuropeanKeypad
                            // Only the first entry of FamilyCategoryInfoList is examined, so the
                            // list must hold at least one entry for these nine classes. The family
                            // checks run in order and the first match returns.
                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWI_Architrave ||
                                device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_Architrave)
                                return RealisticArchitraveKeypadTemplate;

                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWI_M_Architrave ||
                                device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_M_Architrave)
                                return RealisticLargeArchitraveKeypadTemplate;

                            // HWI_LargeButtonKeypad lands here with the SeeTouch picture, while
                            // HWQS_LargeButtonKeypad falls to the next check and gets its own
                            // large-button template.
                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWI_SeeTouchKeypad ||
                                device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_SeeTouchKeypad ||
                                device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWI_LargeButtonKeypad ||
                                device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_SeeTouchGRX)
                                return RealisticHWISeeTouchKeypadTemplate;

                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_LargeButtonKeypad)
                                return RealisticHWILargeButtonKeypadTemplate;

                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_SlimButtonKeypad)
                                return RealisticHWISlimButtonKeypadTemplate;

                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWI_EuropeanKeypad ||
                                device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_EuropeanKeypad)
                                return RealisticHWIEuropeanKeypadTemplate;

                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_SeeTouchCustomKeypad)
                                return RealisticSeeTouchCustomKeypadTemplate;

                            // Any family not named above, for any of the nine classes, ends up
                            // here.
                            return RealisticSeeTouchKeypadTemplate;

                        case DeviceClass.Pwd_01020101: //QS_EuroSeeTouch / QS_EuroSeeTouchCustom
                            // This class also reads FamilyCategoryInfoList[0], so it too needs at
                            // least one family entry. HWQS_EuroSeeTouch is checked first, then the
                            // custom family, and every other family gets the plain EuroSeeTouch
                            // template.
                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_EuroSeeTouch)
                                return RealisticHWIEuroSeeTouchTemplate;

                            if (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HWQS_SeeTouchCustomKeypad)
                                return RealisticEuroSeeTouchCustomTemplate;

                            return RealisticEuroSeeTouchTemplate;

                        case DeviceClass.Pwd_02010101://Grafikeye left pane device class
                        case DeviceClass.Pwd_02020101://Grafikeye Right pane device class
                        case DeviceClass.Pwd_02030101://Grafikeye center pane device class
                            // The edit template is preferred whenever it has been assigned. If it
                            // is null, the ordinary GrafikEye template is used.
                            if (RealisticGrafikEyeEditTemplate != null)
                                return RealisticGrafikEyeEditTemplate;
                            return RealisticGrafikEyeTemplate;

                        case DeviceClass.Pwd_05010101: // Fc_Repeater
                            return RealisticMainRepeaterTemplate;

                        case DeviceClass.Pwd_05020101: //Fc_AuxRepeater
                            return RealisticAuxRepeaterTemplate;

                        case DeviceClass.Pwd_05040101: //Fc_AuxWirelessretransmitter
                            return RealisticAuxWirelessRepeaterTemplate;

                        // These three wallbox module classes all share one picture here. The
                        // station types Sta_Wallbox_CCO_Switched_Module and
                        // Sta_Wallbox_Zero_To_Ten_Module have their own templates, but those are
                        // reached only by classes that fall to the default case.
                        case DeviceClass.Pwd_02040101: //Fc_Phase Power Control Module
                        case DeviceClass.Pwd_02060101: //Fc_WallBox_CCO_Switched_Module
                        case DeviceClass.Pwd_02070101: //Fc_WallBox_Zero_To_Ten_Module
                            return RealisticWallboxPowerModuleTemplate;

                        case DeviceClass.Pwd_0B010101: //HWQS_HVAC Controller 
                        case DeviceClass.Pwd_0B050101: //HWQS_Wallbox_Themostat
                            return RealisticHVACControllerTemplate;

                        // Device classes not listed above are resolved by their control-station
                        // device type. An unlisted type falls through and keeps the placeholder.
                        default:
                            controlStationDeviceType = device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;

                            switch (controlStationDeviceType)
                            {
                                case ControlStationDeviceType.Sta_Dimmer:
                                case ControlStationDeviceType.Sta_Relay:
                                case ControlStationDeviceType.Sta_Fan:
                                case ControlStationDeviceType.Sta_MaestroRelay:
                                case ControlStationDeviceType.Sta_MaestroFan:
                                case ControlStationDeviceType.Sta_MaestroELV:
                                case ControlStationDeviceType.Sta_MaestroELVDimmer:
                                case ControlStationDeviceType.Sta_MaestroFV:
                                case ControlStationDeviceType.Sta_MaestroFVDimmer:
                                case ControlStationDeviceType.Sta_MaestroSingleChannelDimmer:
                                case ControlStationDeviceType.Sta_MaestroWireless:
                                case ControlStationDeviceType.Sta_msMaestro:
                                case ControlStationDeviceType.Sta_MaestroRFWallMountTwoPos:
                                    // Cases in this switch either assign and break or return
                                    // directly. Nothing after the switch alters the template, so
                                    // both forms give the same result, and a new case can use
                                    // either form.
                                    template = RealisticMaestroTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_FC_Repeater_Switch_Plus_Relay:
                                    template = RealisticRelaySoftSwitchTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_4Btn_Shade:
                                    template = RealisticShade4ButtonTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_Wallbox_CCO_Switched_Module:
                                    template = RealisticCCOModuleTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_Wallbox_Zero_To_Ten_Module:
                                    template = RealisticZeroToTenModuleTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_MaestroTabletop:
                                    template = RealisticMaestroTableTopTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_MaestroPsdSwitch:
                                case ControlStationDeviceType.Sta_MaestroPsdDimmer:
                                case ControlStationDeviceType.Sta_MaestroPsdMotor:
                                    template = RealisticPlugInDimmerTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_PPS_Connedted:
                                case ControlStationDeviceType.Sta_PPS_Hardwired:
                                    template = RealisticInLineDeviceTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_TTK:
                                    template = RealisticTableTopKeypadTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_EcoSystem:
                                    template = RealisticEcoSystemKeypadTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_VisorControlTransmitterKeychain:
                                    template = RealisticVisorTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_VisorControlReceiver:
                                    template = RealisticVisorReceiverTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_PicoRemote:
                                case ControlStationDeviceType.Sta_PicoSmartRemote:
                                case ControlStationDeviceType.Sta_PicoHomeLightingControl:
                                case ControlStationDeviceType.Sta_PicoWireless:
                                    template = RealisticPicoTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_CeilingOccupancyWallSwitch:
                                case ControlStationDeviceType.Sta_CeilingOccupancyReceptacle:
                                    template = RealisticCeilingMountOccSensorTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_LS_Switch_Incandescent:
                                case ControlStationDeviceType.Sta_LS_Switch_Fluorescent:
                                case ControlStationDeviceType.Sta_LS_Dimmer_Fluorescent_Linestate:
                                    template = RealisticGrafikTTemplate;
                                    break;
                                // A null station device gets the blank picture rather than the
                                // placeholder.
                                case ControlStationDeviceType.Sta_NullStationDevice:
                                    template = RealisticBlankDeviceTemplate;
                                    break;

                                // Two keypad types and three generic device types all share the
                                // accessory picture.
                                case ControlStationDeviceType.Sta_SeeConnectLowVoltageKeypad:
                                case ControlStationDeviceType.Sta_SeeConnectOpenLoopKeypad:
                                case ControlStationDeviceType.Sta_LightingDevice:
                                case ControlStationDeviceType.Sta_GenericDevice:
                                case ControlStationDeviceType.Sta_RFAccessory:
                                    template = RealisticAccessoryTemplate;
                                    break;

                                // These two interface types get the non-gangable accessory picture
                                // rather than the plain accessory one.
                                case ControlStationDeviceType.Sta_QSHVAC_Interface:
                                case ControlStationDeviceType.Sta_PSDGenericInterface:
                                    template = RealisticNonGangableAccessoryTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_seeTemp:
                                case ControlStationDeviceType.Sta_RssTouchscreen:
                                    template = RealisticSeeTempKeypadTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_PalladiomTempSensor:
                                    template = RealisticTempSensorTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_QSHFScreen:
                                    template = RealisticVenetianBlindsTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_Shade:
                                case ControlStationDeviceType.Sta_QSLocalGatewayServer:
                                case ControlStationDeviceType.Sta_PLCBallast:
                                case ControlStationDeviceType.Sta_GenericSerialInterface:
                                case ControlStationDeviceType.Sta_PLC_DIM_Ballast:
                                case ControlStationDeviceType.SSta_PLC_HEAT:
                                    template = RealisticShadeTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_ClosureInterface:
                                    template = RealisticWallboxClosureInterfaceTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_QSKeyswitch:
                                    template = RealisticQSKeyswitchTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_StairwellFixture:
                                    template = RealisticStairwellFixtureDeviceTemplate;
                                    break;

                                // A service monitor is drawn with the same picture as an RF shadow
                                // sensor.
                                case ControlStationDeviceType.Sta_ServiceMonitor:
                                    template = RealisticRFShadowSensorTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_HWIPowerPack:
                                    template = RealisticPowerPackTemplate;
                                    break;

                                // Unlike the GrafikEye pane device classes, this station type
                                // always uses the non-edit GrafikEye template, whether or not the
                                // edit template is set.
                                case ControlStationDeviceType.Sta_GrafikEye:
                                    template = RealisticGrafikEyeTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_SeeTouchGRXKeypad:
                                    template = RealisticSeeTouchKeypadTemplate;
                                    break;

                                // Returned directly; the effect is the same as assigning and
                                // breaking.
                                case ControlStationDeviceType.Sta_OK2TalkUnknown:
                                    return RealisticThirdPartyThermostatTemplate;

                                case ControlStationDeviceType.Sta_Palladiom_Accessory:
                                    return RealisticPalladiomAccessoriesTemplate;

                                case ControlStationDeviceType.Sta_GrafikTHybridKeypad:
                                    return RealisticGrafikTHybridKeypadTemplate;

                                case ControlStationDeviceType.Sta_PalladiomThermostat:
                                    template = RealisticPalladiomThermostatTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_HwqsPalladiomThermostat:
                                    template = RealisticHWQSPalladiomThermostatTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_NovaWallboxOled:
                                case ControlStationDeviceType.Sta_NovaWallboxLdBacklit:
                                    template = RealisticNovaWallboxDimmerSwitchTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_DivaWallboxThreeButton:
                                case ControlStationDeviceType.Sta_DivaWallboxSevenButton:
                                case ControlStationDeviceType.Sta_DivaWallboxSixButton:
                                    template = RealisticDivaWallboxDimmerTemplate;
                                    break;

                                case ControlStationDeviceType.Sta_Darter3ButtonKeypad:
                                    return RealisticDarterKeypadTemplate;
                                case ControlStationDeviceType.Sta_DarterSwitch:
                                case ControlStationDeviceType.Sta_DarterTeleDimmer:
                                case ControlStationDeviceType.Sta_DarterBacklightSwitch:
                                case ControlStationDeviceType.Sta_DarterInterrupt:
                                case ControlStationDeviceType.Sta_VisorControlDarterMobile:
                                    return RealisticDarterTemplate;

                                case ControlStationDeviceType.Sta_Darter3ButtonHybridKeypad:
                                    return RealisticDarterHybridKeypadTemplate;
                                case ControlStationDeviceType.Sta_ViertiSevenButtonKeypad:
                                case ControlStationDeviceType.Sta_ViertiThreeButtonKeypad:
                                    return RealisticViertiKeypadTemplate;

                                case ControlStationDeviceType.Sta_ViertiSevenButtonHybridKeypad:
                                case ControlStationDeviceType.Sta_ViertiThreeButtonHybridKeypad:
                                    return RealisticViertiHybridKeypadTemplate;

                                // Two station types from different product lines share the Vierti
                                // hybrid switch picture.
                                case ControlStationDeviceType.Sta_ViertHybridSwitch:
                                case ControlStationDeviceType.Sta_DarterInterruptAndLed:
                                    return RealisticViertiHybridSwitchTemplate;
                            }
                            // Any station type that no case claims leaves the placeholder as the
                            // result.
                            break;
                    }
                }
                else if (device.ModelInfo.EnclosureDeviceInfo != null)
                {
                    // Enclosure types that no case claims leave the placeholder in place.
                    switch (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.Rdt_Repeater:
                            template = RealisticMainRepeaterTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_AuxRepeater:
                            template = RealisticAuxRepeaterTemplate;
                            break;
                        case EnclosureDeviceType.Rdt_HybridRepeater:
                            template = RealisticHybridRepeaterTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_EncConnectBridge:
                            template = RealisticConnectBridgeTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_Processor12:
                            template = RealisticProcessorTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_QSIndoorUnit:
                            template = RealisticQSIOTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_RFIndoorUnit:
                            template = RealisticRFIOTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_INT12x40:
                            template = RealisticHWICCITemplate;
                            break;

                        case EnclosureDeviceType.Rdt_CCO12x40:
                            template = RealisticHWICCOTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_RPM:
                            template = RealisticRPMTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_QSEthernetControlInterface:
                            template = RealisticQSEthernetControlInterfaceTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_QsShadePanel:
                        case EnclosureDeviceType.Rdt_RePowerShadePanel:
                            template = RealisticQSShadePanelTemplate;
                            break;

                        // Returned directly instead of assigned; the result is the same as the
                        // other cases.
                        case EnclosureDeviceType.Rdt_VCRX12:
                            return RealisticVisorReceiverTemplate;

                        case EnclosureDeviceType.Rdt_FilterChoke:
                            template = RealisticFilterChokeTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_HVACInterface:
                            template = RealisticHVACControllerTemplate;
                            break;

                        case EnclosureDeviceType.Rdt_EnergiSwitch:
                        case EnclosureDeviceType.Rdt_EnergiCTHub:
                            template = RealisticEnergiTriPakHubTemplate;
                            break;
                    }
                }
                // Returns whatever the station-type or enclosure switch assigned, or the
                // placeholder if neither assigned anything.
                return template;
            }
            // Reached only when the device or its ModelInfo is null.
            return null;
        }
        #endregion
    }
}
