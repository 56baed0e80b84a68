/*
 * Gives the most common and the alternate voltage and breaker size for a country, for the product
 * type currently set in GulliverConfiguration. One lazily created instance keeps a two-level
 * cache, mapping product type to a dictionary keyed by country id. Each public getter goes through
 * GetVoltageAmperageValues, which picks that product type's dictionary. It then either returns the
 * cached entry or reads one row from the database and caches it. Countries with no row are cached
 * with all four values set to None, so each country is queried at most once per product type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This class provides once stop shopping for determining the default voltages and amperage values that are Specific
    /// to locations.
    /// </summary>
    public class LocationVoltageAmperageInfo
    {
        #region Fields

        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        static LocationVoltageAmperageInfo instance;
        /// <summary>
        /// The outer key is the product type read from GulliverConfiguration at call time, and the
        /// inner key is the country id. Entries are never removed.
        /// </summary>
        Dictionary<ProductType, Dictionary<uint, VoltageAmpereValues>>
            productTypeLocationSpecificDefaultVoltageSettings;

        #endregion

        #region Constructors
        private LocationVoltageAmperageInfo()
        {
            productTypeLocationSpecificDefaultVoltageSettings = new Dictionary<ProductType, Dictionary<uint, VoltageAmpereValues>>();
        }
        #endregion

        #region Public Methods

        public static LocationVoltageAmperageInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocationVoltageAmperageInfo();
                }
                return instance;
            }
        }

        public VoltageTypes GetMostCommonVoltageForLocation(LocationCountryInfo locationCountryInfo)
        {
            // For example, the first call for a country reads the database once, and a later
            // GetMostCommonAmperageForLocation call for the same country and product type is
            // served from the cache.
            return GetVoltageAmperageValues(locationCountryInfo).MostCommonVoltage;
        }

        public BreakerSizeTypes GetMostCommonAmperageForLocation(LocationCountryInfo locationCountryInfo)
        {
            return GetVoltageAmperageValues(locationCountryInfo).MostCommonAmperage;
        }

        /// <summary>
        /// Optional. i.e. Russia
        /// </summary>
        public VoltageTypes GetAlternateVoltageForLocation(LocationCountryInfo locationCountryInfo)
        {
            return GetVoltageAmperageValues(locationCountryInfo).AlternateVoltage;
        }

        /// <summary>
        /// Optional.
        /// </summary>
        public BreakerSizeTypes GetAlternateAmperageForLocation(LocationCountryInfo locationCountryInfo)
        {
            return GetVoltageAmperageValues(locationCountryInfo).AlternateAmperage;
        }

        private VoltageAmpereValues GetVoltageAmperageValues(LocationCountryInfo locationCountryInfo)
        {
            // The product type is read afresh on every call, so changing it in the configuration
            // switches to a separate cache rather than returning values cached for the old one.
            Dictionary<uint, VoltageAmpereValues> locationSpecificDefaultVoltageSettings = GetCollectionForProductType();
            // locationCountryInfo must not be null, since its Id is read directly.
            return GetDataForLocation(locationSpecificDefaultVoltageSettings, locationCountryInfo.Id);
        }

        #endregion

        #region Helpers methods

        private Dictionary<uint, VoltageAmpereValues> GetCollectionForProductType()
        {
            Dictionary<uint, VoltageAmpereValues> locationSpecificDefaultVoltageSettings = null;

            // An empty dictionary is created and registered the first time a product type is seen,
            // so the indexer below always finds the key.
            if (!productTypeLocationSpecificDefaultVoltageSettings.ContainsKey(GulliverConfiguration.Instance.ProductType))
            {
                locationSpecificDefaultVoltageSettings = new Dictionary<uint, VoltageAmpereValues>();
                productTypeLocationSpecificDefaultVoltageSettings.Add(GulliverConfiguration.Instance.ProductType, locationSpecificDefaultVoltageSettings);
            }

            return productTypeLocationSpecificDefaultVoltageSettings[GulliverConfiguration.Instance.ProductType];
        }

        private VoltageAmpereValues GetDataForLocation(Dictionary<uint, VoltageAmpereValues> locationSpecificDefaultVoltageSettings, uint countryLocationInfoId)
        {
            if (locationSpecificDefaultVoltageSettings.ContainsKey(countryLocationInfoId))
            {
                return locationSpecificDefaultVoltageSettings[countryLocationInfoId];
            }

            // A miss falls through to the database read, which also stores its result in this same
            // dictionary.
            return ReadVoltageValuesFromDatabase(countryLocationInfoId);
        }

        private VoltageAmpereValues ReadVoltageValuesFromDatabase(uint countryLocationInfoId)
        {
            // The dictionary is looked up again here rather than passed in; it is the same one as
            // long as the product type has not changed between the two calls.
            Dictionary<uint, VoltageAmpereValues> locationSpecificDefaultVoltageSettings = GetCollectionForProductType();
            VoltageAmpereValues voltageAmpereValues = null;

            using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("sel_VoltageAmperageInfo"))
            {
                dataProvider.Add("@InpProductTypeID", (int)GulliverConfiguration.Instance.ProductType);
                dataProvider.Add("@InpCountryID", countryLocationInfoId);

                var reader = dataProvider.ExecuteReader();
                if (reader.Read())
                {
                    // Only the first row is used, and each column is cast straight to its enum
                    // with no range check.
                    uint mostCommonVoltage = reader.GetNotNullUInt32("MostCommonVoltage");
                    BreakerSizeTypes mostCommonAmperage = (BreakerSizeTypes)reader.GetNotNullUInt32("MostCommonAmperage");
                    VoltageTypes altVoltage = (VoltageTypes)reader.GetNotNullUInt32("AlternateVoltage");
                    BreakerSizeTypes altAmperage = (BreakerSizeTypes)reader.GetNotNullUInt32("AlternateAmperage");

                    voltageAmpereValues = new VoltageAmpereValues( (VoltageTypes)mostCommonVoltage, mostCommonAmperage, altVoltage, altAmperage );
                    locationSpecificDefaultVoltageSettings.Add(countryLocationInfoId, voltageAmpereValues);
                }
                else
                {
                    // A country with no row is cached with None values, so callers get None rather
                    // than an exception and the database is not asked again.
                    voltageAmpereValues = new VoltageAmpereValues( VoltageTypes.None, BreakerSizeTypes.None, VoltageTypes.None, BreakerSizeTypes.None );
                    locationSpecificDefaultVoltageSettings.Add(countryLocationInfoId, voltageAmpereValues);
                }
                return voltageAmpereValues;
            }
        }

        #endregion

    }
}
