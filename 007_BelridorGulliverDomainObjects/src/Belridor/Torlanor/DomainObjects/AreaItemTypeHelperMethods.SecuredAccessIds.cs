/*
 * Written here from their one caller, AreaItemsValidator.ValidateSecuredAccessOptionAndFilterButtonGroup:
 * the catalogue ids of the secured-access functions it validates. The occupancy function is GulliverFunctionType's;
 * the catalogue is not in the first commit, so the other numbers are inferred, following FeedbackInfoObject's.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static partial class AreaItemTypeHelperMethods
    {
        public const uint OccupancyButtonId = (uint)GulliverFunctionType.Occupancy;
        public const uint DualHubControlButtonId = 181;
        public const uint CalendarEventButtonId = 182;
        public const uint DaylightControlButtonId = 183;
        public const uint DraperyShadeButtonId = 184;
        public const uint SecuredAccessOptionsDate = 185;
    }
}
