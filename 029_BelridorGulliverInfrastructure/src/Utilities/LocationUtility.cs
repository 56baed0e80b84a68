/*
 * Builds and caches, for the whole process, a map from sanctioned country ID to its state IDs,
 * read from the reference database. GetSanctionCountries loads the map on first use,
 * IsSanctionedState searches it, and ResetSanctionCountriesList drops the cache so the next call
 * loads it again. The query runs only when the DisableSanctionedCountries feature flag is enabled
 * and carries a non-blank value; otherwise the cached map stays empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public static partial class LocationUtility
    {
        private class LogT { }
        /// <summary>
        /// Null means not loaded yet; once set, the same map is returned until
        /// ResetSanctionCountriesList clears it.
        /// </summary>
        private static Dictionary<uint, List<uint>> sanctionCountries;

        private static ILogger<LocationUtility.LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Method to get the sanctioned country state information
        /// </summary>
        /// <returns></returns>
        public static Dictionary<uint, List<uint>> GetSanctionCountries()
        {
            if (sanctionCountries == null)
            {
                // Assigned before the query runs, so if the flag is off an empty map is cached and
                // later calls do not retry until a reset; a load that throws is not kept.
                sanctionCountries = new Dictionary<uint, List<uint>>();
                try
                {
                    // Fetch the country state list only if feature flag is enabled and sanctioned country ids provided
                    if (FeatureFlagType.SanctionedCountries.IsFeatureFlagEnabled())
                    {
                        string sanctionedCountryIds = FeatureFlagType.SanctionedCountries.GetFeatureFlagValue();
                        if (!string.IsNullOrWhiteSpace(sanctionedCountryIds))
                        {
                            // The flag value is a comma-separated list of country IDs; entries are
                            // trimmed and any that uint.TryParse rejects are dropped, e.g. " 12,
                            // x,7" becomes "12,7".
                            string validCountryIds = string.Join(",", sanctionedCountryIds.Split(',').Select(id => id.Trim()).Where(id => uint.TryParse(id, out uint _)));
                            using (var dbProvider = DataAccessManager.NewReferenceInfoSQLTextProvider($"SELECT * FROM TBLLOCATIONSTATEINFO WHERE LOCATIONCOUNTRYINFOID IN ({validCountryIds})"))
                            {
                                using (var dataReader = dbProvider.ExecuteReader())
                                {
                                    while (dataReader.Read())
                                    {
                                        uint countryId = dataReader.GetNotNullUInt32("LocationCountryInfoID");
                                        // Rows are grouped by country, creating a state list the
                                        // first time a country appears; states keep read order and
                                        // duplicates are not removed.
                                        if (!sanctionCountries.TryGetValue(countryId, out List<uint> countryStates))
                                        {
                                            countryStates = new List<uint>();
                                            sanctionCountries.Add(countryId, countryStates);
                                        }
                                        countryStates.Add(dataReader.GetNotNullUInt32("LOCATIONSTATEINFOID"));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception occurred while reading the sanctioned countries");
                    sanctionCountries = null;
                    return new Dictionary<uint, List<uint>>();
                }
            }
            return sanctionCountries;
        }

        /// <summary>
        /// Method to find if the given state is a sanctioned state
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool IsSanctionedState(uint state)
        {
            // Scans every country's list, so the first check also triggers the load.
            return GetSanctionCountries().Any(country => country.Value.Contains(state));
        }

        /// <summary>
        /// Method to refresh the static list of sancioned countries
        /// </summary>
        public static void ResetSanctionCountriesList()
        {
            sanctionCountries = null;
        }
    }
}
