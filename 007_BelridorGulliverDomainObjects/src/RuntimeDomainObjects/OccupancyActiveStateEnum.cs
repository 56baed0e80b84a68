/*
 * Active state of an occupancy group; each of the four real states, 0 to 3, carries localized
 * display text.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies the possible values for active state of an Occupancy Group.
    /// </summary>
    public enum OccupancyActiveStateEnum
    {
        [I18NInformation(1004/*Message already localized capital letter Inactive*/)]
        Inactive = 0,
        [I18NInformation(2100/*Message already localized capital letter Active*/)]
        Active = 1,
        [I18NInformation(6247/*Message already localized capital letter Vacancy Active*/)]
        VacancyActive = 2,
        [I18NInformation(19356/*Message already localized capital letter Unused*/)]
        Unused = 3,

        /// <summary>
        /// MaxState equals UInt16.MaxValue (65535), far above the real states, and has no localized
        /// text.
        /// </summary>
        MaxState = UInt16.MaxValue,
    }
}
