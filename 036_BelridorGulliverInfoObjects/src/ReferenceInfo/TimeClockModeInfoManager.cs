/*
 * GetManager hands out the time-clock mode manager through a resolver that can be replaced. The
 * default resolver holds one implementation instance, so every GetManager call reaches the same
 * cached list. On its first call, the implementation reads all mode rows in one query. It builds a
 * TimeClockModeInfo from each row through the shared reference cache and keeps the list for later
 * calls.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Static class to provides access to the manager implementation
    /// To use call SomeClass.GetManager().SomeMethod() or MyType var = MyClass.GetManager().SomeMethod()
    /// </summary>
    public static class TimeClockModeInfoManager
    {
        public static ITimeClockModeInfoManager GetManager()
        {
            return TimeClockModeInfoManagerResolver
                .ResolveTimeClockModeInfoManager();
        }

        /// <summary>
        /// Setting this property changes which manager every later GetManager call returns. The
        /// default singleton resolver is created when the type is initialised.
        /// </summary>
        public static ITimeClockModeInfoManagerResolver TimeClockModeInfoManagerResolver { get; set; } =
            new SingletonTimeClockModeInfoManagerResolver();
    }

    public class SingletonTimeClockModeInfoManagerResolver : ITimeClockModeInfoManagerResolver
    {
        // Instance of the manager implementation
        private readonly TimeClockModeInfoManagerImplementation timeClockModeInfoManagerImplementation
            = new TimeClockModeInfoManagerImplementation();

        /// <summary>
        /// The same instance is returned on every call, so the cached mode list lives as long as
        /// this resolver.
        /// </summary>
        public ITimeClockModeInfoManager ResolveTimeClockModeInfoManager()
        {
            // Return existing instance
            return timeClockModeInfoManagerImplementation;
        }
    }

    public class TimeClockModeInfoManagerImplementation : ITimeClockModeInfoManager
    {
        private List<TimeClockModeInfo> timeClockModeInfoList;

        public ReadOnlyCollection<TimeClockModeInfo> FetchAllTimeClockModeInfo()
        {
            // The list is built only once. An empty result is kept as an empty list and is not
            // queried again.
            if (timeClockModeInfoList == null)
            {
                List<TimeClockModeInfo> modeInfoList = new List<TimeClockModeInfo>();
                using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TimeClockModeInfoAll", true))
                {
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // The current reader row is passed in, so a cache miss fills the object
                        // from this row instead of running a second query. A cache hit returns the
                        // object already cached.
                        TimeClockModeInfo modeInfo = TimeClockModeInfo.Fetch(reader.GetNotNullUInt32("TimeClockModeInfoID"), reader);
                        // Fetch gives null when the row leaves the object without a valid ID. Such
                        // rows are skipped.
                        if (modeInfo != null)
                        {
                            modeInfoList.Add(modeInfo);
                        }
                    }
                }
                timeClockModeInfoList = modeInfoList;
            }
            // Returns a new read-only wrapper over the same cached list.
            return timeClockModeInfoList.AsReadOnly();
        }
    }
}
