/*
 * Represents one city as cached reference data. It holds the electrical and regional settings the
 * designer needs there: voltages, breaker size, mains and RF frequency, backbox style, ballast
 * type and transformer plug support. Fetch checks ReferenceInfoObjectCache, and on a miss it runs
 * the sel_LocationCityInfo query and fills the fields in InitializeFromDatabase. The state and
 * time-zone links are stored only as ids inside ReferenceLazyLoad wrappers; their own Fetch
 * methods run the first time the properties are read. The transformer plug lists are queried on
 * first access and then kept on the instance, so every holder of the cached city shares them.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Provides type information for the specific city in which the ProductInstance is geographically located.
    /// </summary>
    public class LocationCityInfo : ReferenceInfoObjectBase
    {
        #region fields

        private DeviceBackboxStyles deviceBackboxStyles;
        private int latitude;
        /// <summary>
        /// Null until InitializeFromDatabase runs. After that, it holds only the state id until
        /// Value is first read.
        /// </summary>
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo> locationStateInfo;
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo> locationTimeZoneInfo;
        private int longitude;
        private VoltageTypes voltageTypes;
        private VoltageTypes intlVoltGuide;
        private VoltageTypes secondVoltage;
        private BreakerSizeTypes intlBreakerSize;
        private TransformerPlugType transformerPlugType;
        /// <summary>
        /// Built from transformerPlugType on first access to TransformerPlugs. Null means not
        /// loaded yet, not empty.
        /// </summary>
        private List<TransformerPlugModelDetail> supportedTransformerPlugs;
        /// <summary>
        /// Holds every plug regardless of this city's transformer type, loaded once on first access
        /// to AllTransformerPlugs.
        /// </summary>
        private List<TransformerPlugModelDetail> allTransformerPlugs;
        private FrequencyType frequency;
        private RFFrequencyType rfFrequency;
        private SmartLoadBallast smartLoadBallast;
        #endregion
        #region CTOR
        private LocationCityInfo()
            : base(ReferenceInfoObjectType.LocationCityInfo)
        {
        }
        #endregion

        /// <summary>
        /// Returns the color of the devicebox
        /// </summary>
        public DeviceBackboxStyles DeviceBackboxStyles
        {
            get { return deviceBackboxStyles; }
        }

        /// <summary>
        /// The geographical latitude at which this city is located.
        /// </summary>
        public int Latitude
        {
            get { return latitude; }
        }

        /// <summary>
        /// The state/province to which this city belongs.
        /// </summary>
        public LocationStateInfo LocationStateInfo
        {
            get
            {
                // Guards against an object that was never initialized from a row. In that case
                // both the state and time zone read as null.
                if (locationStateInfo is null)
                    return null;
                return locationStateInfo.Value;
            }
        }

        /// <summary>
        /// The time zone rules that affect this city.
        /// </summary>
        public LocationTimeZoneInfo LocationTimeZoneInfo
        {
            get
            {
                if (locationTimeZoneInfo is null)
                    return null;
                return locationTimeZoneInfo.Value;
            }
        }

        /// <summary>
        /// The geographical longitude at which this city is located.
        /// </summary>
        public int Longitude
        {
            get { return longitude; }
        }

        public VoltageTypes VoltageTypes
        {
            get { return voltageTypes; }
        }

        public VoltageTypes IntlVoltGuide
        {
            get { return intlVoltGuide; }
        }

        public VoltageTypes SecondVoltage
        {
            get { return secondVoltage; }
        }

        public BreakerSizeTypes IntlBreakerSize
        {
            get { return intlBreakerSize; }
        }

        public List<TransformerPlugModelDetail> TransformerPlugs
        {
            get
            {
                // Loaded lazily and kept for the life of the cached city. The same List instance
                // is returned to every caller, so changes to it are seen by everyone.
                if (supportedTransformerPlugs == null)
                {
                    supportedTransformerPlugs = TransformerPlugModelDetail.FetchTransformerPlugs(transformerPlugType);
                }
                return supportedTransformerPlugs;
            }
        }
        public List<TransformerPlugModelDetail> AllTransformerPlugs
        {
            get
            {
                if (allTransformerPlugs == null)
                {
                    // Does not depend on any city field; each city instance still keeps its own
                    // copy of the result.
                    allTransformerPlugs = TransformerPlugModelDetail.FetchAllTransformerPlugs();
                }
                return allTransformerPlugs;
            }
        }
        public bool ContainsTransformerPlug(TransformerType plugType)
        {
            // Goes through the TransformerPlugs property, so the first call also triggers the plug
            // query.
            return TransformerPlugs.Exists(p => p.TransformerType == plugType);
        }

        public FrequencyType Frequency
        {
            get { return frequency; }
        }

        public RFFrequencyType RFFrequency
        {
            get { return rfFrequency; }
        }

        public SmartLoadBallast SmartLoadBallast
        {
            get { return smartLoadBallast; }
        }
        #region Public Methods
        /// <summary>
        /// Returns an initialized LocationCityInfo object. This is created from the database.
        /// </summary>
        public static LocationCityInfo Fetch(uint id)
        {
            // Cache lookup by type and id. A hit skips the database entirely.
            LocationCityInfo locationCityInfo = (LocationCityInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.LocationCityInfo, id);
            if (locationCityInfo is null)
            {
                locationCityInfo = new LocationCityInfo();
                locationCityInfo.DBFetch(id);
                // A city whose row was not found fails HasValidId. It is returned as null and
                // never cached, so repeated lookups of a missing id each hit the database.
                if (!locationCityInfo.HasValidId)
                    locationCityInfo = null;
                else
                    ReferenceInfoObjectCache.GetCache().Cache.Add(locationCityInfo);
            }
            return locationCityInfo;
        }
        #endregion Public Methods
        #region DBFetch
        /// <summary>
        /// Populate the city info details (items in the query come from the query sel_LocationCityInfo)
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_LocationCityInfo"))
            {
                dataAccess.Add("@InpLocationCityInfoID", id);
                IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                // Only the first row of the result is used.
                if (belridorDataReader.Read())
                {
                    InitializeFromDatabase(belridorDataReader);
                }
            }
        }
        #endregion DBFetch

        #region intialize from DB
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("LocationCityInfoID");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
            // The state id is read as nullable while the time-zone id must be present. The lazy
            // wrapper decides what a missing state id yields when Value is read.
            locationStateInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>(reader.GetUInt32("LocationStateInfoID"),
                new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>.TypeFetchMethod(LocationStateInfo.Fetch));
            locationTimeZoneInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>(reader.GetNotNullUInt32("LocationTimeZoneInfoID"),
                new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationTimeZoneInfo>.TypeFetchMethod(LocationTimeZoneInfo.Fetch));
            latitude = reader.GetNotNullInt32("Latitude");
            longitude = reader.GetNotNullInt32("Longitude");
            // A null VoltageTypes column becomes 0, meaning no voltage flags set, instead of
            // failing in GetNotNullUInt32. The backbox style below is handled the same way.
            if (!reader.GetUInt32("VoltageTypes").HasValue)
                voltageTypes = 0;
            else
                voltageTypes = (VoltageTypes)reader.GetNotNullUInt32("VoltageTypes");
            if (!reader.GetUInt32("DeviceBackboxStyles").HasValue)
                deviceBackboxStyles = 0;
            else
                deviceBackboxStyles = (DeviceBackboxStyles)reader.GetNotNullUInt32("DeviceBackboxStyles");
            // These columns are cast straight from their raw reads without a separate null branch.
            intlVoltGuide = (VoltageTypes)reader.GetInt32("IntlVoltGuide");
            secondVoltage = (VoltageTypes)reader.GetInt32("SecondVoltage");
            intlBreakerSize = (BreakerSizeTypes)reader.GetByte("IntlBreakerSize");

            frequency = (FrequencyType)reader.GetByte("Frequency");
            rfFrequency = (RFFrequencyType)reader.GetByte("RFFrequency");
            // The TransformerType column is kept only as a plug type; TransformerPlugs later turns
            // it into a plug list.
            transformerPlugType = (TransformerPlugType)reader.GetByte("TransformerType");
            smartLoadBallast = (SmartLoadBallast)reader.GetByte("SmartLoadBallastType");
        }
        #endregion intialize from DB
    }
}
