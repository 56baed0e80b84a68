namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Resolver to resolve ITimeClockModeInfoManager
    /// </summary>
    public interface ITimeClockModeInfoManagerResolver
    {
        /// <summary>
        /// Resolve TimeClockModeInfo
        /// </summary>
        /// <returns>ITimeClockModeInfoManager</returns>
        ITimeClockModeInfoManager ResolveTimeClockModeInfoManager();
    }
}
