/*
 * Maps colour group ids to the feature flag type whose values list the colours a group offers. The
 * whole table is read once per process on the first lookup and then shared by all callers.
 * GetFeatureFlagType answers Invalid for a group with no entry, and ColorGroupInfo then applies no
 * flag filtering.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    public static class ColorGroupInfoFeatureFlagTypeMap
    {
        /// <summary>
        /// Lazy load on second to get members (first) will load the data (second) 
        /// from the database
        /// </summary>
        private static readonly Lazy<Dictionary<uint, FeatureFlagType>> colorGroupIdFeatureFlagTypeMap = new(LoadColorGroupIdFeatureFlagTypeMap);

        /// <summary>
        /// Gets the color group ID featureFlagType map.
        /// </summary>
        private static Dictionary<uint, FeatureFlagType> ColorGroupIdFeatureFlagTypeMap => colorGroupIdFeatureFlagTypeMap.Value;

        /// <summary>
        /// Load the color group information id featureFlagType map using the database
        /// </summary>
        private static Dictionary<uint, FeatureFlagType> LoadColorGroupIdFeatureFlagTypeMap()
        {
            var colorGroupInfoIdFeatureFlagTypeMap = new Dictionary<uint, FeatureFlagType>();

            using (var provider = DataAccessManager.NewModelInfoProvider("SEL_ALLCOLORGROUPINFOFEATUREFLAGTYPEMAP", true))
            {
                var reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    // Rows whose name does not parse as a FeatureFlagType are skipped, so those
                    // groups fall back to Invalid; a repeated group id makes Add throw.
                    if (Enum.TryParse(reader.GetString("FEATUREFLAGTYPENAME"), out FeatureFlagType featureFlagType))
                    {
                        colorGroupInfoIdFeatureFlagTypeMap.Add(reader.GetNotNullUInt32("COLORGROUPINFOID"), featureFlagType);
                    }
                }
                return colorGroupInfoIdFeatureFlagTypeMap;
            }
        }

        /// <summary>
        /// Gets the feature flag type for the specified color group information identifier.
        /// </summary>
        /// <param name="colorGroupInfoId">The color group information identifier.</param>
        public static FeatureFlagType GetFeatureFlagType(uint colorGroupInfoId)
        {
            // Looking up an unknown id never throws; it maps to Invalid.
            if(!ColorGroupIdFeatureFlagTypeMap.TryGetValue(colorGroupInfoId, out var featureFlagType))
            {
                return FeatureFlagType.NotDefined;
            }
            return featureFlagType;
        }
    }
}
