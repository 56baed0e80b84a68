/*
 * Groups ObjectType values into categories with fixed switch and equality checks. Each method
 * answers one yes-or-no question about a kind of object, such as whether it is a shade, a sensor
 * or a preference, or whether it can take part in database comparison. Most lists are opt-in, so
 * unlisted types get false. IsValidForDatabaseComparison and DoesSupportZoneNumberUpdate are
 * opt-out and default to true, so a newly added type is included there unless it is listed.
 * IsChannelSupportedFixture also looks at the channel types, and IsSingleObjectPerAreaAllowed
 * reads the global product configuration, so its answer depends on which product is running.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class ObjectTypeExtensionMethods
    {
        /// <summary>
        /// Only FixtureAssignment may have more than one graphical object.
        /// </summary>
        public static bool SupportsMultipleGraphicalObjects(this ObjectType objectType)
	    {
		    return objectType == ObjectType.FixtureAssignment;
	    }
        
        /// <summary>
        /// Switch legs, switch leg groups and zones return true; every other type returns false.
        /// </summary>
        public static bool IsSupportAutoZoning(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.SwitchLegGroup:
                case ObjectType.Zone:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Opt-out list: the types listed here return false, and every other type, including any
        /// enum value added later, returns true.
        /// </summary>
        public static bool IsValidForDatabaseComparison(this ObjectType objectType)
        {
            bool isValidForComparison = true;

            // List of all object types that are not suitable for database comparison.
            switch (objectType)
            {
                case ObjectType.Fixture:
                case ObjectType.Preset:
                case ObjectType.PresetAssignment:
                case ObjectType.LoadShedding:
                case ObjectType.ShadeFixture:
                case ObjectType.VenetianBlindFixture:
                case ObjectType.PhantomHVACZone:
                case ObjectType.HVACZone:
                case ObjectType.Relationship:
                case ObjectType.RangeBasedCondition:
                case ObjectType.BelridorFixture:
                case ObjectType.EcosystemEmbeddedFixture:
                case ObjectType.SliderControlStationDevice:
                case ObjectType.DMXControlStationDevice:
                case ObjectType.LedClassicFixture:
                case ObjectType.LSIFixture:
                    isValidForComparison = false;
                    break;

                default:
                    break;
            }

            return isValidForComparison;
        }

        /// <summary>
        /// Also opt-out: the default case placed first leaves the result true, and only the four
        /// listed types return false.
        /// </summary>
        public static bool DoesSupportZoneNumberUpdate(this ObjectType objectType)
        {
            bool supportZoneNumberUpdate = true;
            switch (objectType)
            {
                default:
                    break;
                case ObjectType.RFTimeclockShade:
                case ObjectType.RFTimeclockShadeGroup:
                case ObjectType.SoftSheerZone:
                case ObjectType.DeviceZone:
                    supportZoneNumberUpdate = false;
                    break;
            }
            return supportZoneNumberUpdate;
        }

        /// <summary>
        /// Covers the timeclock shade types and SoftSheerZone but not ShadeFixture or
        /// VenetianBlindFixture, which IsShadeFixture checks instead; the two methods share no
        /// type.
        /// </summary>
        public static bool IsShade(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.RFTimeclockShade:
                case ObjectType.RFTimeclockShadeGroup:
                case ObjectType.SoftSheerZone:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only Area, Processor and ProcessorSystem return true.
        /// </summary>
        public static bool DoesSupportFullBACNetID(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Area:
                case ObjectType.Processor:
                case ObjectType.ProcessorSystem:
			        return true;
            }
            return false;
        }

        public static bool IsShadeFixture(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.ShadeFixture:
                case ObjectType.VenetianBlindFixture:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Any type counts as supported unless the channel set is LSI-only, and then only Fixture
        /// and LSIFixture do. Example: LSIFixture with LSI-only channels gives true, and
        /// ShadeFixture with the same channels gives false.
        /// </summary>
        public static bool IsChannelSupportedFixture(this ObjectType objectType, ChannelTypes channelTypes)
        {
            bool isSupported = true;
            if (channelTypes.IsOnlyLSIChannel())
            {
                isSupported = false;
                if (objectType == ObjectType.Fixture || objectType == ObjectType.LSIFixture)
                {
                    isSupported = true;
                }
            }
            return isSupported;
        }

        /// <summary>
        /// Only the two switch leg controller types return true.
        /// </summary>
        public static bool IsAlertSupportedAtFixture(this ObjectType objectType)
        {
            bool isAlertSupported = false;
            if (objectType == ObjectType.SwitchLegController ||
                objectType == ObjectType.DaliEmergencySwitchLegController)
            {
                isAlertSupported = true;
            }
            return isAlertSupported;
        }

        public static bool IsPreference(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.BelridorLedPreference:
                case ObjectType.HighEndAdjustment:
                case ObjectType.ProductPreference:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsSensor(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Sensor:
                case ObjectType.SensorGroup:
                case ObjectType.OccupancySensor:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for BelridorFixture, EcosystemEmbeddedFixture and LSIFixture; plain Fixture returns
        /// false.
        /// </summary>
        public static bool HasFixtureInfo(this ObjectType objectType)
        {
            return objectType == ObjectType.BelridorFixture || objectType == ObjectType.EcosystemEmbeddedFixture || objectType == ObjectType.LSIFixture;
        }

        /// <summary>
        /// ChromaZone counts as a lighting zone alongside Zone.
        /// </summary>
        public static bool IsLightingZone(this ObjectType objectType)
        {
            return
                objectType == ObjectType.Zone ||
                objectType == ObjectType.ChromaZone;
        }

        /// <summary>
        /// Both conditions must hold. A PhantomHVACZone under any other product type returns false,
        /// and so does every other object type.
        /// </summary>
        public static bool IsSingleObjectPerAreaAllowed(this ObjectType objectType)
        {
            if(objectType == ObjectType.PhantomHVACZone && Configuration.GulliverConfiguration.Instance.ProductType == Configuration.ProductType.MyRoom)
            {
                return true;
            }
            return false;
        }
    }
}
