/*
 * Holds one time-clock mode from the reference database: its name, randomized minute and mode
 * type. Fetch checks the shared reference cache first. On a miss, it fills a new object either
 * from a reader row the caller is already on or by running its own single-row query. Only objects
 * that end up with a valid ID are cached and returned; otherwise the caller gets null.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Xml.Serialization;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class TimeClockModeInfo : ReferenceInfoObjectBase
    {
        private string name;
        private int randomizedMinute;
        private TimeClockModeType timeClockModeType;
        /// <summary>
        /// This constructor is public, unlike the other info types here. It leaves the fields unset
        /// until InitializeFromDatabase runs.
        /// </summary>
        public TimeClockModeInfo() : base(ReferenceInfoObjectType.TimeClockModeInfo)
        {
        }

        public string Name
        {
            get { return name; }
        }

        public int RandomizedMinute
        {
            get { return randomizedMinute; }
        }

        public TimeClockModeType TimeClockModeType
        {
            get { return timeClockModeType; }
        }

        /// <summary>
        /// Passing no reader makes a cache miss run the single-row query.
        /// </summary>
        public static TimeClockModeInfo Fetch(uint id)
        {
            return Fetch(id, null);
        }

        /// <summary>
        /// The reader, when given, must already be on the row for this id, because
        /// InitializeFromDatabase reads it without moving it.
        /// </summary>
        internal static TimeClockModeInfo Fetch(uint id, IBelridorDataReader reader)
        {
            TimeClockModeInfo timeClockModeInfo = (TimeClockModeInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TimeClockModeInfo, id);
            if (timeClockModeInfo == null)
            {
                timeClockModeInfo = new TimeClockModeInfo();

                if (reader == null)
                {
                    timeClockModeInfo.DBFetch(id);
                }
                else
                {
                    timeClockModeInfo.InitializeFromDatabase(reader);
                }

                // If the query returns no row, Id is never set and the object is dropped. Nothing
                // is cached, so a later Fetch for the same missing id queries again.
                if (timeClockModeInfo.HasValidId)
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(timeClockModeInfo);
                }
                else
                {
                    timeClockModeInfo = null;
                }
            }

            return timeClockModeInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TimeClockModeInfo", true))
            {
                provider.Add("@TimeClockModeInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TimeClockModeInfoID");
            name = reader.GetString("Name");
            // Unlike the ID, these columns are read through GetInt32(...).Value rather than a
            // not-null getter.
            randomizedMinute = reader.GetInt32("RandomizedMinute").Value;
            // The cast does no range check. Any stored integer becomes a TimeClockModeType, even
            // one the enum does not define.
            timeClockModeType = (TimeClockModeType)reader.GetInt32("TimeClockModeTypeId").Value;
        }
    }
}
