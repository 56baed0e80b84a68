/*
 * Operating modes a system reports. Startup comes first, so an unset value reads as Startup rather
 * than Normal.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    /// <summary>
    /// Values follow declaration order: Startup 0, Normal 1, Association 2, ShadeLimitSet 3, Error
    /// 4. Reordering the members changes these numbers.
    /// </summary>
    public enum OperatingMode
    {
        /// <summary>
        /// Import or initial mode where the system is loading the database and restoring its configuration
        /// </summary>
        Startup,

        /// <summary>
        /// Operating mode that is not Startup, Association, Error, or ShadeLimitSet.
        /// </summary>
        Normal,

        /// <summary>
        /// Mode in which the system will detect unassociated devices and associate them to the system.
        /// </summary>
        Association,

        /// <summary>
        /// Mode in which devices will allow the activation of tilt and lift limits.
        /// </summary>
        ShadeLimitSet,

        /// <summary>
        /// Mode in which there is an error that dictates the need to enter service mode.
        /// </summary>
        Error,
        // members named by 047, written here; numbers not in the first commit
        RemoteLimitSet = 5
    }
}
