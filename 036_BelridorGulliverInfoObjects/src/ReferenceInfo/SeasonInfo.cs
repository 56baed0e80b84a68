/*
 * Describes a calendar season as a start day and month, an end day and month, and a description
 * key. Fetch returns the cached season for an id, or queries it with DBFetch and caches it only
 * when the query found a row. All values are read-only after InitializeFromDatabase and are passed
 * through as stored.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    #region SeasonInfo

    public class SeasonInfo : ReferenceInfoObjectBase
    {
        /// <summary>
        /// Day numbers are kept as stored; nothing here checks them against the length of the
        /// month.
        /// </summary>
        private uint startDayOfStartMonth;
        private MonthOfYear startMonth;
        private uint endDayOfEndMonth;
        private MonthOfYear endMonth;
        
        private SeasonInfo() : base( ReferenceInfoObjectType.SeasonInfo )
        {
        }

        public uint StartDayOfStartMonth
        {
            get
            {
                return startDayOfStartMonth;
            }
        }
        public MonthOfYear StartMonth
        {
            get
            {
                return startMonth;
            }
        }
        public uint EndDayOfEndMonth
        {
            get
            {
                return endDayOfEndMonth;
            }
        }
        public MonthOfYear EndMonth
        {
            get
            {
                return endMonth;
            }
        }

        #region Factory

        /// <summary>
        /// Retrieves a SeasonInfo instance from the database
        /// </summary>
        /// <remarks>
        /// If the SeasonInfo already exists it returns that one instead
        /// </remarks>
        /// <param name="id"></param>
        /// <returns></returns>
        public static SeasonInfo Fetch( uint id )
        {
            // A cache hit skips the database entirely.
            SeasonInfo info = (SeasonInfo)ReferenceInfoObjectCache.GetCache().Cache.Get( ReferenceInfoObjectType.SeasonInfo, id );
            if ( info == null )
            {
                info = new SeasonInfo();
                info.DBFetch( id );
                // DBFetch sets Id only if a row was read, so an unknown id ends here: the object
                // is discarded, null is returned and nothing is cached.
                if ( !info.HasValidId )
                {
                    info = null;
                }
                else
                {
                    // Add it to the shared object cache if it's valid!
                    ReferenceInfoObjectCache.GetCache().Cache.Add( info );
                }
            }
            return info;
        }

        #endregion

        protected void DBFetch( uint id )
        {
            using ( IDBProvider provider = DataAccessManager.NewReferenceInfoProvider( "sel_SeasonInfo", true ) )
            {
                provider.Add( "@InpSeasonInfoID", id );

                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used; with no row, Id stays unset.
                if ( reader.Read() )
                {
                    InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            // Id is set first. Fetch relies on it to tell whether a row existed.
            Id = reader.GetNotNullUInt32( "SeasonInfoID" );

            DescriptionStringKey = reader.GetNotNullI18NStringKey( "DescriptionStringKey", "DescriptionStringID" );

            startDayOfStartMonth = reader.GetNotNullUInt32( "StartDayOfStartMonth" );
            // Months are read as signed integers and cast straight to MonthOfYear, while days are
            // read as unsigned. No check is made, so the stored month value must match a
            // MonthOfYear member.
            startMonth = (MonthOfYear)reader.GetNotNullInt32( "StartMonth" );
            endDayOfEndMonth = reader.GetNotNullUInt32( "EndDayOfEndMonth" );
            endMonth = (MonthOfYear)reader.GetNotNullInt32( "EndMonth" );
        }
    }
    #endregion
}
