/*
 * Builds, on first use, a static list of lazy-load entries for every season ID in the reference
 * database and hands callers a read-only collection over that list. Each entry pairs one ID with
 * SeasonInfo.Fetch as its fetch method, so only IDs are read here. The list is filled once and
 * kept for the life of the process.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Xml.Serialization;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;


namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TimeClockInfo
    {
        private static List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo>> seasonInfos;

        /// <summary>
        /// Private constructor: the type is used only through its static members.
        /// </summary>
        private TimeClockInfo()
        {
			
        }

        private static List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo>> SeasonInfos
        {
            get
            {

                // The first call runs the query. Later calls reuse the list, even if the query
                // returned no rows.
                if (seasonInfos == null)
                {
                    List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo>> list = new List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo>>();
                    using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_SeasonInfoIDs", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            // Only the ID column is read here.
                            uint seasonInfoId = reader.GetNotNullUInt32("SeasonInfoID");
                            list.Add(new ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo>(
                                seasonInfoId,
                                new ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo>.TypeFetchMethod(SeasonInfo.Fetch)));
                        }
                    }
                    seasonInfos = list;
                }
                return seasonInfos;
            }
        }

        public static ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, SeasonInfo> GetAllSeasonInfos(double latitude)
        {
           
            // Every call wraps the same cached list in a new read-only collection, whatever
            // latitude is passed.
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, SeasonInfo>(SeasonInfos);
        }
    }
}
