/*
 * String table RmServerObjectsResourceKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Each member is a const string whose value spells its own name exactly, for example
    /// ErrorAssigningWrongLink holds "ErrorAssigningWrongLink", so a key seen in output leads
    /// straight to its member. Keep the name and the value equal when adding or renaming a member.
    /// Because these are const, C# copies each value into every referencing assembly at compile
    /// time, so a changed value reaches a caller only after that caller is rebuilt.
    /// </summary>
    public static class RmServerObjectsResourceKey
    {
        /// <summary>
        /// Members run in alphabetical order by name. C# rejects two members with one name, and
        /// every value equals its name, so no two keys here can share a value. A new key belongs in
        /// its sorted place.
        /// </summary>
        public const string ConsecutiveMaximumAssignedZoneCountExceededError = "ConsecutiveMaximumAssignedZoneCountExceededError";
        public const string DeviceCannotBeAssignedToPowerSupply = "DeviceCannotBeAssignedToPowerSupply";
        public const string DevicesRequiredOnSameLinkWithQSSlider = "DevicesRequiredOnSameLinkWithQSSlider";
        public const string ErrorAssigningConsecutiveDevicesInBlockMax16ForPicoIR = "ErrorAssigningConsecutiveDevicesInBlockMax16ForPicoIR";
        public const string ErrorAssigningDeviceNoFreeAddressOnLink = "ErrorAssigningDeviceNoFreeAddressOnLink";
        public const string ErrorAssigningGADeviceOnlyOnQSLink = "ErrorAssigningGADeviceOnlyOnQSLink";
        public const string ErrorAssigningMaxQtyForDaylightSensor = "ErrorAssigningMaxQtyForDaylightSensor";
        public const string ErrorAssigningMaxQtyForOccVacSensor = "ErrorAssigningMaxQtyForOccVacSensor";
        public const string ErrorAssigningMaxQtyForQSSliderOnPicoNWKLink = "ErrorAssigningMaxQtyForQSSliderOnPicoNWKLink";
        public const string ErrorAssigningOccSensorOnStandAloneQSLink = "ErrorAssigningOccSensorOnStandAloneQSLink";
        public const string ErrorAssigningPOPSensorOnStandalone = "ErrorAssigningPOPSensorOnStandalone";
        public const string ErrorAssigningWrongLink = "ErrorAssigningWrongLink";
        public const string ErrorAssigningZonesForDevice = "ErrorAssigningZonesForDevice";
        public const string ErrorPatitiondSensorAssignedToPhotoSensorsLink = "ErrorPatitiondSensorAssignedToPhotoSensorsLink";
        public const string InvalidDeviceAssignment = "InvalidDeviceAssignment";
        public const string InvalidDeviceAssignmentOnPowerSupply = "InvalidDeviceAssignmentOnPowerSupply";
        /// <summary>
        /// The value copies the member name character for character, spelling included; editing one
        /// without the other breaks the rule that the name equals the value.
        /// </summary>
        public const string PowerSupplyOutputCannotProvidePowerToMoreThatOneShade = "PowerSupplyOutputCannotProvidePowerToMoreThatOneShade";
        public const string PowerSupplyProvidingPowerToIncompatibleDevice = "PowerSupplyProvidingPowerToIncompatibleDevice";
        public const string RemoteZoneControlAssignedOnDifferentLink = "RemoteZoneControlAssignedOnDifferentLink";
        public const string ShadeGroupAssignmentIncompatibleOnLink = "ShadeGroupAssignmentIncompatibleOnLink";
        public const string SingleRoomLinkDoesntSupportDevice = "SingleRoomLinkDoesntSupportDevice";
        public const string TooManyEthernetRf = "TooManyEthernetRf";
    }
}
