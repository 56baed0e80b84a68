/*
 * Occupancy status stored as a byte, each member with localized display text and an explicit
 * value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies the possible values for occupancy status.
    /// </summary>
    public enum OccupancyStatusEnum : byte
    {
        [I18NInformation(7884/*Message already localized capital letter Unknown*/)]
        Unknown = 1,
        [I18NInformation(1878/*Message already localized capital letter Occupied*/)]
        Occupied = 3,
        /// <summary>
        /// Values do not follow declaration order: Unoccupied is 0, so default(OccupancyStatusEnum)
        /// is Unoccupied rather than Unknown, and no member has value 2.
        /// </summary>
        [I18NInformation(1879/*Message already localized capital letter Unoccupied*/)]
        Unoccupied = 0,
        [I18NInformation(3380/*Message already localized capital letter After Hours Inactive*/)]
        AfterHoursInactive = 4,
        [I18NInformation(36842/*Message already localized capital letter Low Batteries*/)]
        LowBatteries = 5,
    }
}
