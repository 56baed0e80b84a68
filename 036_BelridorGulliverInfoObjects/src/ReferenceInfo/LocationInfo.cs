/*
 * Gives one static entry point to every country and time zone. Each list of ids is loaded once, on
 * first use, by a single query. Only ids are read at that point; each id is wrapped in a
 * ReferenceLazyLoad whose fetch method is the type's own Fetch. Full country or time-zone objects
 * therefore load, and enter ReferenceInfoObjectCache, only when a wrapper's Value is read. Both
 * dictionaries are static, so once loaded they stay unchanged for the life of the process.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This static class allows for a way to gather all of the locations together. This is mainly used for a single
    /// access point to all locations, and calculates the possibility of having all location information in memory
    /// at once without causing out of memory issues.
    /// </summary>
    public class LocationInfo
    {
        /// <summary>
        /// Static and null until first access. After that, it holds one lazy wrapper per country id
        /// returned by sel_LocationCountryInfoIDs.
        /// </summary>
        private static Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo>> locationCountryInfos;
        private static Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>> locationTimeZoneInfos;
        private LocationInfo()
        {
        }

        private static Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo>> LocationCountryInfos
        {
            get
            {
                if (locationCountryInfos is null)
                {
                    // The dictionary is filled in a local and stored only once the query
                    // completes. If the query fails, the field stays null and a later call reloads.
                    Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo>> loaded = [];
                    using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_LocationCountryInfoIDs"))
                    {
                        IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                        while (belridorDataReader.Read())
                        {
                            uint locCountryInfoID = belridorDataReader.GetNotNullUInt32("LocationCountryInfoID");

                            // Dictionary.Add throws if the id query returns a duplicate id.
                            loaded.Add(locCountryInfoID, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo>(locCountryInfoID,
                                new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo>.TypeFetchMethod(LocationCountryInfo.Fetch)));
                        }
                    }
                    locationCountryInfos = loaded;
                }
                return locationCountryInfos;
            }
        }

        private static Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>> LocationTimeZoneInfos
        {
            get
            {
                if (locationTimeZoneInfos is null)
                {
                    // Follows the same lazy, load-once rule as the country list, using
                    // sel_LocationTimeZoneInfoIDs.
                    Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>> loaded = [];
                    using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_LocationTimeZoneInfoIDs"))
                    {
                        IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                        while (belridorDataReader.Read())
                        {
                            uint locTimeZoneInfoID = belridorDataReader.GetNotNullUInt32("LocationTimeZoneInfoID");

                            loaded.Add(locTimeZoneInfoID, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>(locTimeZoneInfoID,
                                new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>.TypeFetchMethod(LocationTimeZoneInfo.Fetch)));
                        }
                    }
                    locationTimeZoneInfos = loaded;
                }
                return locationTimeZoneInfos;
            }
        }

        public static ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationCountryInfo> GetAllLocationCountryInfos()
        {
            // The first call triggers the id query. Countries themselves are fetched only as the
            // returned collection's items are read.
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationCountryInfo>(LocationCountryInfos.Values);
        }

        public static LocationCountryInfo GetLocationCountryInfo(uint id)
        {
            // For an id missing from the list, null is returned without calling
            // LocationCountryInfo.Fetch. For a listed id, the result is whatever Fetch yields,
            // which can also be null.
            if (LocationCountryInfos.ContainsKey(id))
            {
                return LocationCountryInfos[id].Value;
            }
            return null;
        }

        public static ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationTimeZoneInfo> GetAllLocationTimeZoneInfos()
        {
            // Gives the same kind of read-only lazy view as GetAllLocationCountryInfos, but over
            // time zones.
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>(LocationTimeZoneInfos.Values);
        }
    }
}
