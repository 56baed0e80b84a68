/*
 * Byte-backed processing state numbered 0 to 2 in declaration order; each member carries display
 * text through I18NInformation.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Occupancy
{
    /// <summary>
    /// Need this since this is a string in the server - processor shouldn't need to care
    /// about it.
    /// </summary>
    public enum OccupancyProcessingStateEnum : byte
    {
        /// <summary>
        /// Unknown is zero, so an unset value reads as neither enabled nor disabled.
        /// </summary>
        [I18NInformation(ResourceIndex.UnknownString)]
        Unknown,
        [I18NInformation(ResourceIndex.DisabledString)]
        Disabled,
        [I18NInformation(ResourceIndex.EnabledString)]
        Enabled,
        MasterLeader,
        // members named by 047, written here; numbers not in the first commit
        FORCE_OCCUPIED = 4
    }
}
