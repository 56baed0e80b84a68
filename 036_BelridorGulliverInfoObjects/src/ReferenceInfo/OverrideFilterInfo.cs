/*
 * Loads an override filter record with its per-country rules and answers which override flag
 * applies to a given country. Fetch(id) goes through ReferenceInfoObjectCache. DBFetch reads the
 * filter row, closes that reader, and reuses the same provider to read the country map, so the map
 * is filled only when the filter row exists. GetOverrideFlagType takes the first rule for the
 * country. It can turn AlwaysHide into Unknown when the caller's toolbox platforms reach beyond
 * those the rule names.
 */
#region USING_DIRECTIVES
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

/// <summary>
/// Represents the OverrideFilterInfo class.
/// </summary>
public class OverrideFilterInfo : ReferenceInfoObjectBase
{
    /// <summary>
    /// Gets the country override flag map.
    /// </summary>
    internal List<CountryOverrideInfo> CountryOverrideFlagMap => countryOverrideFlagMap;

    /// <summary>
    /// Gets the OverrideFlagType for a specified countryId
    /// </summary>
    /// <param name="countryId"></param>
    /// <returns></returns>
    public OverrideFlagType GetOverrideFlagType(uint countryId, ToolboxPlatformTypes supportedToolboxPlatformTypes = ToolboxPlatformTypes.None)
    {
        // Unknown is returned when the country has no rule.
        OverrideFlagType overrideFlagType = OverrideFlagType.Unknown;

        // If several rows share a country id, the first in map order wins.
        var flagInfo = countryOverrideFlagMap.FirstOrDefault(info => info.LocationCountryInfoId == countryId);
        if (flagInfo != null)
        {
            overrideFlagType = flagInfo.OverrideFlagType;

            // None in the rule means it applies whatever platforms the caller supports.
            var toolboxPlatformTypes = flagInfo.ToolboxPlatformTypes;

            // ToolboxPlatform Specific Overrides should not be applicable when
            // Entity does not support the ToolboxPlatformType
            // And  if Check toolboxPlatformTypes flag value is applicable
            // And  if Override Filter Flag is not applicable for this country                                   
            // And  Entitys supported ToolboxPlatformTypes are not applicable for this country                                     
            if (supportedToolboxPlatformTypes != ToolboxPlatformTypes.None
                && toolboxPlatformTypes != ToolboxPlatformTypes.None
                && overrideFlagType == OverrideFlagType.AlwaysHide
                && (supportedToolboxPlatformTypes & ~toolboxPlatformTypes) != ToolboxPlatformTypes.None)
            {
                // Example: the rule names platform A and the caller supports A and B. B lies
                // outside the rule's set, so AlwaysHide becomes Unknown. If the caller supports
                // only A, the result stays AlwaysHide.
                overrideFlagType = OverrideFlagType.Unknown;
            }


        }

        return overrideFlagType;
    }

    /// <summary>
    /// Fetches the OverrideFilterInfo for the specified id.
    /// </summary>
    /// <param name="id">The id of the OverrideFilterInfo.</param>
    /// <returns>The retrieved OverrideFilterInfo.</returns>
    public new static OverrideFilterInfo Fetch(uint id)
    {
        OverrideFilterInfo overrideFilterInfo = (OverrideFilterInfo)ReferenceInfoObjectCache.GetCache().Cache.
                            Get(ReferenceInfoObjectType.OverridefilterInfo, id);

        if (overrideFilterInfo == null)
        {
            overrideFilterInfo = new OverrideFilterInfo();
            // If no row matches, the country map is never built, and HasValidId below rejects the
            // object.
            overrideFilterInfo.DBFetch(id);
            if (!overrideFilterInfo.HasValidId)
            {
                // An unknown id returns null and is not cached.
                overrideFilterInfo = null;
            }
            else
            {
                ReferenceInfoObjectCache.GetCache().Cache.Add(overrideFilterInfo);
            }
        }

        return overrideFilterInfo;
    }

    /// <summary>
    /// Fetches the OverrideFilterInfo for the specified id.
    /// </summary>
    /// <param name="id">The id of the OverrideFilterInfo.</param>
    protected void DBFetch(uint id)
    {
        using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("SEL_OVERRIDEFILTERINFO", true))
        {
            dataProvider.Add("@INOVERRIDEFILTERINFOID", id);

            IBelridorDataReader dataReader = dataProvider.ExecuteReader();
            if (dataReader.Read())
            {
                // Add data into the data object
                InitializeFromDatabase(dataReader);
                // Must close the reader before using the same connection to get the data
                dataProvider.CloseDataReader();
                // The country map is read through the same open provider, so it runs only after a
                // filter row was found and the reader was closed.
                DBFetchCountyIds(dataProvider);
            }
        }
    }

    /// <summary>
    /// Adds no parameter of its own and relies on the provider state set up in DBFetch. The caller
    /// owns the provider and disposes it.
    /// </summary>
    private void DBFetchCountyIds(IDBProvider provider)
    {
        // Get county Ids
        provider.SetCommandText("SEL_OVERRIDEFILTERCOUNTRYMAP");

        IBelridorDataReader dataReader = provider.ExecuteReader();
        // Replaces any earlier map. No rows leave an empty list, and then GetOverrideFlagType
        // returns Unknown for every country.
        countryOverrideFlagMap = new List<CountryOverrideInfo>();

        while (dataReader.Read())
        {
            uint countryId = dataReader.GetNotNullUInt32("LOCATIONCOUNTRYINFOID");
            countryOverrideFlagMap.Add(
                 new CountryOverrideInfo(countryId,
                        (OverrideFlagType) dataReader.GetNotNullInt32("OVERRIDEFLAGID"),
                        (ToolboxPlatformTypes) dataReader.GetNotNullInt32("TOOLBOXPLATFORMTYPES") ));
        }
    }

    /// <summary>
    /// Initializes the fields from the database.
    /// </summary>
    /// <param name="reader">The data reader</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = reader.GetNotNullUInt32("OVERRIDEFILTERINFOID");
        // The description key comes from the key and id column pair.
        DescriptionStringKey = Belridor.Gulliver.Infrastructure.DatabaseFramework.BelridorDataReaderExtensions.GetNotNullI18NStringKey(reader, "DESCRIPTIONSTRINGKEY", "DESCRIPTIONSTRINGID");
    }

    /// <summary>
    /// Private, so instances come only from Fetch.
    /// </summary>
    private OverrideFilterInfo() : base(ReferenceInfoObjectType.OverridefilterInfo) { }

    /// <summary>
    /// Null until DBFetch finds the filter row.
    /// </summary>
    private List<CountryOverrideInfo> countryOverrideFlagMap;
}

/// <summary>
/// One row of the country map, holding a country id, its override flag and the toolbox platforms it
/// names. All three values are set once in the constructor.
/// </summary>
internal class CountryOverrideInfo
{
    /// <summary>
    /// Field initializers are always overwritten by the only constructor.
    /// </summary>
    private uint countryId = 0;
    private OverrideFlagType overrideFlagType;
    private ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None;

    internal CountryOverrideInfo(uint countryId, OverrideFlagType overrideFlagType, ToolboxPlatformTypes toolboxPlatformTypes)
    {
        this.countryId = countryId;
        this.overrideFlagType = overrideFlagType;
        this.toolboxPlatformTypes = toolboxPlatformTypes;
    }

    internal uint LocationCountryInfoId
    {
        get { return countryId; }
    }

    internal OverrideFlagType OverrideFlagType
    {
        get { return overrideFlagType; }
    }

    internal ToolboxPlatformTypes ToolboxPlatformTypes
    {
        get { return toolboxPlatformTypes; }
    }
}
