/*
 * Tells whether an activity type belongs to the quick-test set. The seven button, occupancy,
 * integration and cordless wake-up types listed in the switch return true; every other value,
 * including an undefined one, falls through to false.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public static class ActivityTypeExtensionMethods
    {
        public static bool IsQuickTestActivity(this ActivityType activityType)
        {
            bool isQuickTestActivity = false;
            switch (activityType)
            {
                case ActivityType.ButtonPress:
                case ActivityType.OccupancyStatusChanged:
                case ActivityType.ButtonReleased:
                case ActivityType.SensorOccupancyStatusChanged:
                case ActivityType.IntegrationCommand:
                case ActivityType.CordlessWakeupPress:
                case ActivityType.CordlessWakeupRelease:

                    isQuickTestActivity = true;
                    break;
            }
            return isQuickTestActivity;
        }
    }
}
