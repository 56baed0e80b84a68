/*
 * Loads one state or province row from the reference database, keeps it in the shared reference
 * cache, and gives lazy access to its country and cities. Fetch looks in the cache first, and
 * otherwise builds an empty instance and runs DBFetch, which fills the fields through
 * InitializeFromDatabase. The instance is cached only if its Id is valid. The country and each
 * city are held as lazy references that resolve through LocationCountryInfo.Fetch and
 * LocationCityInfo.Fetch. City ids are queried once, on the first use of the city list.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class LocationStateInfo : ReferenceInfoObjectBase
    {
        #region Fields

        private bool dummyStateForCountry;
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo> locationCountryInfo;
        /// <summary>
        /// Null until LocationCityInfos first runs; after that it is keyed by city id.
        /// </summary>
        private Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCityInfo>> locationCityInfos;

        #endregion

        #region Properties

        public bool DummyStateForCountry
        {
            get { return dummyStateForCountry; }
        }

        public LocationCountryInfo LocationCountryInfo
        {
            // Null when InitializeFromDatabase never ran, for example when DBFetch found no row.
            get { return locationCountryInfo is not null ? locationCountryInfo.Value : null; }
        }
		private Dictionary<uint, ReferenceLazyLoad<uint,ReferenceInfoObjectType, LocationCityInfo>> LocationCityInfos
        {
            get
            {
                // The dictionary is assigned only after the query completes, so later calls reuse it and do
                // not query again. A city id that the query returns twice makes Dictionary.Add
                // throw.
                if( locationCityInfos == null )
                {
					var cityInfos = new Dictionary<uint, ReferenceLazyLoad<uint,ReferenceInfoObjectType, LocationCityInfo>>();
					using( IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider( "sel_LocCityInfoIDsByLocState" ) )
					{
						dataProvider.Add( "@LocationStateInfoID", Id );
						var reader = dataProvider.ExecuteReader();
                        while( reader.Read() )
                        {
                            var cityInfoId = reader.GetNotNullUInt32( "LocationCityInfoID" );
                            // Only the id and the fetch delegate are stored here; loading the city
                            // itself is left to the lazy wrapper and LocationCityInfo.Fetch.
                            cityInfos.Add( cityInfoId, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCityInfo>( cityInfoId, LocationCityInfo.Fetch ) );
                        }
                        locationCityInfos = cityInfos;
                    }
                }
                return locationCityInfos;
            }
        }

        public string ISOName { get; private set; }
        #endregion

        #region Public Methods

        public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationCityInfo> GetLocationCityInfos()
        {
            // This wraps the cached lazy entries, so the first call is what triggers the city id
            // query.
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationCityInfo>( LocationCityInfos.Values );
        }

        #endregion

        #region Constructors

        private LocationStateInfo() : 
            base( ReferenceInfoObjectType.LocationStateInfo )
        {
        }

        #endregion

        #region Static Helper Methods

        public static LocationStateInfo Fetch(uint id)
        {
            LocationStateInfo locationStateInfo = (LocationStateInfo)ReferenceInfoObjectCache.GetCache( ).Cache.Get( ReferenceInfoObjectType.LocationStateInfo, id );

            if ( locationStateInfo == null ) // Not in memory, go get it
            {
                locationStateInfo = new LocationStateInfo();
                locationStateInfo.DBFetch( id );

                // An object whose Id is not valid is returned as null and is not cached, so a
                // later Fetch for the same id queries the database again.
                if ( !locationStateInfo.HasValidId )
                {
                    locationStateInfo = null;
                }
                else
                {
                    ReferenceInfoObjectCache.GetCache( ).Cache.Add( locationStateInfo );
                }
            }

            return locationStateInfo;
        }

        #endregion

        #region Database Methods

        protected void DBFetch( uint id )
        {
            using ( IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider( "sel_LocationStateInfo" ) )
            {
                dataProvider.Add( "@INPLOCATIONSTATEINFOID", id );
                IBelridorDataReader reader = dataProvider.ExecuteReader();
                // Only the first row is read. With no row, no field is set, and the HasValidId
                // check in Fetch decides what is returned.
                if ( reader.Read() )
                {
                    InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            Id = reader.GetNotNullUInt32( "LocationStateInfoID" );
            DescriptionStringKey = reader.GetNotNullI18NStringKey( "DescriptionStringKey", "DescriptionStringID" );
            // Only the country id is kept here; the country object is fetched through
            // LocationCountryInfo.Fetch by way of the lazy wrapper.
            locationCountryInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationCountryInfo> ( reader.GetNotNullUInt32( "LocationCountryInfoID" ), LocationCountryInfo.Fetch );
            dummyStateForCountry = reader.GetBool( "DummyStateForCountry" );
            ISOName = reader.GetString("TWOLETTERISONAME");
		}

		#endregion
    }
}
