using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Interface for time clock mode managers.
    /// </summary>
    public interface ITimeClockModeInfoManager
    {
        /// <summary>
        /// Fetches all available time clock modes.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<TimeClockModeInfo> FetchAllTimeClockModeInfo();
    }
}
