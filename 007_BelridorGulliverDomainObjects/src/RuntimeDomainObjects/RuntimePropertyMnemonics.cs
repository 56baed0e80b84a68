/*
 * Written for the build: the names under which the runtime domain objects register their runtime
 * and configuration properties (ZoneRuntimeDomainObject, ProcessorRuntimeDomainObject), which the
 * first commit names and declares nowhere. Attribute arguments and case labels need constants;
 * each name is the name of the property it stands for, as the property-changed event carries it.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal static class RuntimePropertyMnemonics
    {
        internal const string LightLevelString = "LightLevel";
        internal const string LightLevelWithoutBlinkWarnString = "LightLevelWithoutBlinkWarn";
        internal const string TiltLevelString = "TiltLevel";
    }

    internal static class ConfigurationPropertyMnemonics
    {
        internal const string LowEndString = "LowEnd";
        internal const string WhiteTuningLightLevel = "WhiteTuningLightLevel";
    }

    internal static class RunTimeDoPropertyName
    {
        internal const string ResponseRecieved = "ResponseRecieved";
        internal const string ResponseRecievedForAllConnectedDevices = "ResponseRecievedForAllConnectedDevices";
        internal const string ResponseReceivedForAllConnectedDevicesWithoutBallasts = "ResponseReceivedForAllConnectedDevicesWithoutBallasts";
        internal const string ResponseReceivedForAllConnectedBallasts = "ResponseReceivedForAllConnectedBallasts";
        internal const string NumberOfDeviceFailure = "NumberOfDeviceFailure";
        internal const string DeviceDiagInfo = "DeviceDiagInfo";
        internal const string FirmwareRevStatus = "FirmwareRevStatus";
    }
}
