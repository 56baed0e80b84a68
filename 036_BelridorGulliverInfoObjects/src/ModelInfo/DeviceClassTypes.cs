/*
 * Named device classes that the catalogue compares a device's class with (ModelInfo, SwitchLegControllerInfo; 007's
 * links: DeviceSpecificPluginUnit, KeypadSensor).
 * Declared nowhere in the first commit; written from its callers. The Viking dimmer is the class 029
 * already names; no table of the others is in the first commit, so they take class numbers of their own,
 * above every class that DeviceClass names.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class DeviceClassTypes
    {
        public const DeviceClass Motor = (DeviceClass)0x1D000101;
        public const DeviceClass DeviceSpecificPluginUnit = (DeviceClass)0x1D060101;
        public const DeviceClass KeypadSensor = (DeviceClass)0x1D070101;
        // the class 007's SensorAssignmentToCompatibleDeviceRule names (as DeviceClassType); number not in the first commit
        public const DeviceClass QSWallCascadeLightingKeypad = (DeviceClass)0x1D080101;
        // the DMX interface that 007's MaxChannelCountOnDMX names (as DeviceClasses) and 007's DMXChannelReport reads as DEVICE_CLASS_DMX_INTERFACE
        public const DeviceClass BelridorDLTDMXDevice = DeviceClass.DEVICE_CLASS_DMX_INTERFACE;
        // the classes 021's control-station display names; numbers not in the first commit
        public const DeviceClass DEVICE_CLASS_TT_WCI_GWALLSTATION = (DeviceClass)0x1D090101;
        public const DeviceClass DEVICE_CLASS_TT_WCI_SEETOUCH_4SCENE = (DeviceClass)0x1D0A0101;
        public const DeviceClass DEVICE_CLASS_TT_WCI_SN = (DeviceClass)0x1D0B0101;
        public const DeviceClass DEVICE_CLASS_TT_WCI_SN_MAINREPEATER = (DeviceClass)0x1D0C0101;
        public const DeviceClass DEVICE_CLASS_TT_WCI_STS_KEYPAD = (DeviceClass)0x1D0D0101;
        // the GRAFIK Eye classes 058's grid maker names; numbers not in the first commit
        public const DeviceClass NS = (DeviceClass)0x1D0E0101;
        public const DeviceClass LRF2 = (DeviceClass)0x1D0F0101;
        // the classes 020's ModelInfoExtensionsForFloorPlan names (as DeviceClassType); numbers not in the first commit
        public const DeviceClass DaliHub = (DeviceClass)0x1D100101;
        public const DeviceClass LocalcaseXgp = (DeviceClass)0x1D110101;
        // the classes 047's QuantumResiUtilities combines (ProcessorBaseDevice | ControlStationDevice, ControlDevice |
        // ControlStationDevice) and compares a device's class with; numbers not in the first commit
        public const DeviceClass ProcessorBaseDevice = (DeviceClass)0x1D120101;
        public const DeviceClass ControlStationDevice = (DeviceClass)0x1D130101;
        public const DeviceClass ControlDevice = (DeviceClass)0x1D140101;

        public static class StandardDeviceClasses
        {
            public const DeviceClass HWQS_Viking_Dimmer = DeviceClass.HWQSVikingDimmer;
            public const DeviceClass ModuleControlled_GrafikT_PhaseSelectableDimmer = (DeviceClass)0x1D010101;
            public const DeviceClass GrafikTV_CEDIBridge_DimmingControl = (DeviceClass)0x1D020101;
            public const DeviceClass GrafikT_ZGT = (DeviceClass)0x1D030101;
            public const DeviceClass Enclosure_PresetController_QS = (DeviceClass)0x1D040101;
            public const DeviceClass Enclosure_PresetController_HW = (DeviceClass)0x1D050101;
        }
    }
}
