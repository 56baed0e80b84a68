/*
 * Classifies business-rule error codes for callers deciding how to react to a failed rule. Each
 * extension method returns true only for the codes listed in its switch and false for every other
 * enum value.
 */
namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    public static class BusinessRulesErrorCodeEnumExtensionMethods
    {
        /// <summary>
        /// Check and return whether auto assignment on standalone QS Link need to be handled
        /// </summary>
        /// <param name="businessRulesErrorCodeEnum"></param>
        /// <returns></returns>
        public static bool CanAutoAssignmentOnStandAloneQSLinkNeedToBeHandle(this BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
        {
            // Covers the free-address, maximum-count, Pico/IR wall control, NWK interface, DMX and
            // link-node compatibility codes. NoFreeAddressOnLink appears here but not in
            // IsLinkAssignmentRule.
            var canAutoAssignmentOnStandAloneQSLinkNeedToBeHandle = false;

            switch (businessRulesErrorCodeEnum)
            {
                case BusinessRulesErrorCodeEnum.NoFreeAddressOnLink:
                case BusinessRulesErrorCodeEnum.MaximumAssignedZoneOrDeviceCountExceeded:
                case BusinessRulesErrorCodeEnum.MaxPicoIRWallControlsOnStandaloneQSLink:
                case BusinessRulesErrorCodeEnum.MaxNWKInterfacesOnStandAloneQSLink:
                case BusinessRulesErrorCodeEnum.MaxDMXOnStandAloneQSLink:
                case BusinessRulesErrorCodeEnum.LinkNodeIsCompatibleWithLinkRule:
                    canAutoAssignmentOnStandAloneQSLinkNeedToBeHandle = true;
                    break;
            }

            return canAutoAssignmentOnStandAloneQSLinkNeedToBeHandle;
        }

        public static bool IsLinkAssignmentRule(this BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
        {
            // A wider set than the auto-assignment check. It adds the occupancy and daylight
            // sensor counts, the sensor and shade group compatibility codes, remote zone control,
            // partition sensor and MyRoom link restrictions, but leaves out NoFreeAddressOnLink. A
            // code can therefore be a link assignment rule without needing auto-assignment
            // handling, and the reverse.
            var status = false;

            switch (businessRulesErrorCodeEnum)
            {
                case BusinessRulesErrorCodeEnum.MaximumAssignedZoneOrDeviceCountExceeded:
                case BusinessRulesErrorCodeEnum.MaxPicoIRWallControlsOnStandaloneQSLink:
                case BusinessRulesErrorCodeEnum.MaxOccVacSensorsCanBeAssignedOnStandAloneQSLink:
                case BusinessRulesErrorCodeEnum.MaxNWKInterfacesOnStandAloneQSLink:
                case BusinessRulesErrorCodeEnum.MaxDMXOnStandAloneQSLink:
                case BusinessRulesErrorCodeEnum.MaxDaylightSensorsOnStandAloneQSLink:
                case BusinessRulesErrorCodeEnum.LinkNodeIsCompatibleWithLinkRule:
                case BusinessRulesErrorCodeEnum.CannotAssignSensorToIncompatibleLink:
                case BusinessRulesErrorCodeEnum.CannotAssignShadeGroupToIncompatibleLink:
                case BusinessRulesErrorCodeEnum.RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice:
                case BusinessRulesErrorCodeEnum.DeviceCannotAssignOnStandAloneQSIfPartitionSensorAssignedToDevice:
                case BusinessRulesErrorCodeEnum.MyRoomLinkRestrictions:
                    status = true;
                    break;
            }

            return status;
        }
    }
}
