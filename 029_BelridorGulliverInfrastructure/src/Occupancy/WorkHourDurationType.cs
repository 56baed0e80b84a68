using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Occupancy
{
    /// <summary>
    /// WorkHours - Standardize WorkHours in the Product.
    /// </summary>
    public enum WorkHourDurationType
    {
        /// <summary>Unknown.
        /// 
        /// </summary>
        Unknown,

        /// <summary>Specify Work Hours for Individual Days of the Week.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.WorkHourBasicLinkText)]
        SpecifyWorkHours,

        /// <summary>The Entire Day is a Work Hour.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.WorkingHourEntireDayWorkHour)]
        EntireDayIsWorkHours,

        /// <summary>The Entire Day is Non Work Hour.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.WorkingHourEntireDayNonWorkHour)]
        EntireDayIsNonWorkHours
    }
}
