/*
 * Declares an HVAC daily schedule view-model subtype that adds nothing to its base.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class EnableNextHvacScheduleModelView : HvacDailyScheduleModelView
    {
    }
}
