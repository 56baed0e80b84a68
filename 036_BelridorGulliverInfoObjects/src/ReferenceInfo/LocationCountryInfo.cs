/*
 * Represents one country as cached reference data. It adds per-country lookups on top of the base
 * row: its states, required certificates, allowed load types, toolbox devices, metric use, pricing
 * visibility and feature-flag checks. Fetch follows the shared pattern: look in
 * ReferenceInfoObjectCache, otherwise run sel_LocationCountryInfo and fill from the row. Every
 * collection is loaded by its own query the first time it is asked for, keyed by this.Id, and kept
 * on the instance. Because of that, Id must be set, through InitializeFromDatabase, before any
 * collection getter is used.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Provides type information for the specific country in which the ProductInstance is geographically located.
    /// </summary>
    [BelridorLogging]
    public class LocationCountryInfo : ReferenceInfoObjectBase
    {
        #region fields
        /// <summary>
        /// Null until the LocationStateInfos getter first runs. Each state id maps to a lazy
        /// wrapper, so states themselves load one by one on demand.
        /// </summary>
        private Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>> locationStateInfos;

        /// <summary>
        /// Cache of toolbox devices per product type. A key is present once its query has run, even
        /// if the list came back empty.
        /// </summary>
        private Dictionary<ProductType, List<DeviceToolboxInfo>> deviceToolboxInfos = new Dictionary<ProductType, List<DeviceToolboxInfo>>();
        private int loadCircuitRating;
        /// <summary>
        /// Cache of allowed load types per product type, filled by GetLoadTypes with the same rule:
        /// a key, once added, is never queried again.
        /// </summary>
        private Dictionary<ProductType, List<LoadType>> loadTypesForProduct = new Dictionary<ProductType, List<LoadType>>();
        private List<CertificateInfo> requiredCertificateInfos;

        /// <summary>
        /// 1 - Unknown (default), 108 - Dubai, 136 - Germany, 143 - India, 12 - Australia
        /// </summary>
        private readonly uint[] DomesticLocationIds = new uint[] {
            1u,
            3u,
            16u
        };
        /// <summary>
        /// Ids listed here only widen ShowPricingForCountry; they do not make a country domestic.
        /// </summary>
        private readonly uint[] InternationalCountryIds = new uint[] {
            108u,
            136u,
            143u,
            12u
        };

        #endregion
        #region CTOR
        private LocationCountryInfo()
            : base(ReferenceInfoObjectType.LocationCountryInfo)
        {
        }
        #endregion

        /// <value>
        /// The key-value association between LocationStateInfo and the corresponding
        /// ReferenceLazyLoad.
        /// </value>
        private Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>> LocationStateInfos
        {
            get
            {
                // Builds only id-to-wrapper pairs. No state row is loaded here. Dictionary.Add
                // throws if the query returns the same state id twice.
                if (locationStateInfos is null)
                {
                    locationStateInfos = new Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>>();
                    using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_LocStateInfoIDsByLocCountry"))
                    {
                        dataAccess.Add("@LocationCountryInfoID", this.Id);
                        IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                        while (belridorDataReader.Read())
                        {
                            uint locStateInfoID = belridorDataReader.GetNotNullUInt32("LocationStateInfoID");
                            locationStateInfos.Add(locStateInfoID, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>(locStateInfoID, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, LocationStateInfo>.TypeFetchMethod(LocationStateInfo.Fetch)));
                        }
                    }
                }
                return locationStateInfos;
            }
        }

        /// <summary>
        /// Warning: This number directly corresponds to the land class of the country. It also may need to be adjusted for things
        /// such as altitude and temperature to calculate actual load circuit ratings.
        /// <para>0 - 288, 160, 25, 0/277, 208, 277 - Land Class A</para>
        /// <para>1 - 265, 125, 20, 0/240, 230 - Land Class B</para>
        /// <para>2 - 230, 125, 20, 0/230 - Land Class C1</para>
        /// <para>3 - 230, 125, 20, 0/240 - Land Class C2</para>
        /// <para>4 - 230, 125, 20, 0/240 - Land Class C3</para>
        /// <para>5 - 150, 79, 15, 0/120 - Land Class D</para>
        /// </summary>
        public int LoadCircuitRating
        {
            get { return loadCircuitRating; }
        }

        public TemperatureUnitType TemperatureUnits { get; private set; }

        public ReadOnlyCollection<CertificateInfo> RequiredCertificateInfos
        {
            get
            {
                // Queried once per cached country. Each call returns a new read-only wrapper over
                // the same underlying list, so callers cannot add or remove certificates.
                if (requiredCertificateInfos == null)
                {
                    requiredCertificateInfos = new List<CertificateInfo>();
                    using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_ReqCrtfForLocation"))
                    {
                        dataAccess.Add("@InpLocationCountryInfoId", this.Id);
                        IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                        while (belridorDataReader.Read())
                        {
                            requiredCertificateInfos.Add(CertificateInfo.Fetch(belridorDataReader.GetNotNullUInt32("CertificateId")));
                        }
                    }
                }
                return requiredCertificateInfos.AsReadOnly();
            }
        }
        public string ISOName { get; private set; }

        public int GeoLocationCountryId { get; private set; }

        /// <summary>
        /// Used to check if this location is domestic or international
        /// </summary>
        public bool IsDomesticLocation => DomesticLocationIds.Contains(Id);

        /// <summary>
        /// if this location is part of domestic + few international countries list
        /// </summary>
        public bool ShowPricingForCountry => InternationalCountryIds.Contains(Id) ||
                                             DomesticLocationIds.Contains(Id);

        public bool IsMetricSystemSupported { get; private set; }

        #region Getter method for lazy loaded collection

        public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationStateInfo> GetLocationStateInfos()
        {
            // Hands out a read-only view over the lazy wrappers. Touching the property here runs
            // the state-id query on first use.
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, LocationStateInfo>(this.LocationStateInfos.Values);
        }

        #endregion Getter method for lazy loaded collection

        #region Public Methods
        /// <summary>
        /// Returns an initialized LocationCountryInfo object. This is created from the database.
        /// </summary>
        public static LocationCountryInfo Fetch(uint id)
        {
            // Same cache-then-database pattern as the other reference objects. A country that is
            // not found returns null and is not cached.
            LocationCountryInfo locationCountryInfo = (LocationCountryInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.LocationCountryInfo, id);
            if (locationCountryInfo is null)
            {
                locationCountryInfo = new LocationCountryInfo();
                locationCountryInfo.DBFetch(id);
                if (!locationCountryInfo.HasValidId)
                    locationCountryInfo = null;
                else
                    ReferenceInfoObjectCache.GetCache().Cache.Add(locationCountryInfo);
            }
            return locationCountryInfo;
        }
        #endregion Public Methods
        #region DBFetch
        /// <summary>
        /// Populate the country info details (items in the query come from the query sel_LocationCountryInfo)
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_LocationCountryInfo"))
            {
                dataAccess.Add("@InpLocationCountryInfoID", id);
                IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                // Only the first row is used. With no row, the object fails HasValidId in Fetch.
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
            Id = reader.GetNotNullUInt32("LocationCountryInfoID");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
            loadCircuitRating = reader.GetNotNullInt32("loadCircuitRating");
            TemperatureUnits = (TemperatureUnitType)reader.GetNotNullUInt32("TemperatureUnits");
            // May be null, because it is read without a not-null check. A null or unknown name
            // makes the RegionInfo constructor below throw.
            this.ISOName = reader.GetString("TWOLETTERISONAME");

            this.GeoLocationCountryId = reader.GetNotNullInt32("GeoLocationCountryId");
            // Failures in building RegionInfo are logged and swallowed, so loading the country
            // still succeeds, with IsMetricSystemSupported left at false.
            try
            {
                // Skip RegionInfo construction for Canada
                if (this.ISOName == "CA")
                {
                    // For "CA" the value is fixed to false without consulting RegionInfo.
                    this.IsMetricSystemSupported = false;
                }
                else
                {
                    // RegionInfo accepts a two-letter ISO region name such as "DE"; its IsMetric
                    // value becomes the country's metric flag.
                    RegionInfo reginfo = new RegionInfo(this.ISOName);
                    this.IsMetricSystemSupported = reginfo.IsMetric;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        #endregion intialize from DB
        #region public methods

        internal IEnumerable<LoadType> GetLoadTypes(ProductType productType)
        {
            // The first call for a product type queries the database. Every later call returns the
            // stored list, even if it is empty.
            if (!loadTypesForProduct.ContainsKey(productType))
            {
                using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_LoadTypesForCountry"))
                {
                    dataAccess.Add("@LocationCountryInfoID", this.Id);
                    // The product type is passed here as a uint, while GetDeviceToolboxInfos
                    // passes it as an int.
                    dataAccess.Add("@ProductTypeID", (uint)productType);
                    IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                    List<LoadType> loadTypes = new();
                    while (belridorDataReader.Read())
                    {
                        LoadType loadType = (LoadType)belridorDataReader.GetNotNullUInt32("LoadTypeId");

                        // Each load type from the query is kept only if ProductInfo also accepts
                        // it for this country, so the cached list is the intersection of both
                        // checks.
                        if (ProductInfo.Instance.IsLoadTypeValidForLocation(loadType, this))
                        {
                            loadTypes.Add(loadType);
                        }
                    }
                    loadTypesForProduct.Add(productType, loadTypes);
                }
            }
            return loadTypesForProduct[productType];
        }

        /// <summary>
        /// Get the Device Toolboxinfos for the particular country
        /// </summary>
        public ReadOnlyCollection<DeviceToolboxInfo> GetDeviceToolboxInfos(ProductType productType)
        {
            // One query per product type for the life of the cached country. Each toolbox row is
            // resolved through DeviceToolboxInfo's own cache, so devices are shared with other
            // countries that list them.
            if (!deviceToolboxInfos.ContainsKey(productType))
            {
                using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_DeviceToolBoxInfos"))
                {
                    dataAccess.Add("@InpLocationCountryInfoId", this.Id);
                    dataAccess.Add("@ProductType", (int)productType);
                    IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                    List<DeviceToolboxInfo> toolboxInfos = new();
                    while (belridorDataReader.Read())
                    {
                        toolboxInfos.Add(DeviceToolboxInfo.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader));
                    }
                    deviceToolboxInfos.Add(productType, toolboxInfos);
                }
            }
            return deviceToolboxInfos[productType].AsReadOnly();
        }

        /// <summary>
        /// Check if the particular feature flag is enabled for the country
        /// </summary>
        public bool IsFeatureFlagEnabledForLocation(FeatureFlagType featureFlagType)
        {
            // None is treated as always enabled, for every country.
            if (featureFlagType == FeatureFlagType.NotDefined) { return true; }
            // A flag whose DefaultValueForProductTypeAttribute holds a string value is evaluated
            // per country from its flag value and this country's ISOName. Flags without such a
            // value fall back to the global check below.
            if (featureFlagType.GetCustomAttributes<DefaultValueForProductTypeAttribute>().FirstOrDefault()?.Value is string defaultValue)
                return FeatureFlagUtilities.IsFeatureEnabledForCountry(featureFlagType.GetFeatureFlagValue(), this.ISOName);
            return featureFlagType.IsFeatureFlagEnabled();
        }

        /// <summary>
        /// Check if the particular feature flag(For all ISONames) is enabled
        /// </summary>
        public static bool IsFeatureFlagEnabledForAnyLocation(FeatureFlagType featureFlagType)
        {
            if (featureFlagType == FeatureFlagType.NotDefined) { return true; }
            // Never looks at ISO names. It returns the global flag state, so it can differ from
            // IsFeatureFlagEnabledForLocation for flags evaluated per country.
            return featureFlagType.IsFeatureFlagEnabled();
        }
        #endregion

        #region Properties
        private static ILogger<LocationCountryInfo> Log { get { return BelridorLogging<LocationCountryInfo>.Log; } }
        #endregion
    }
}
