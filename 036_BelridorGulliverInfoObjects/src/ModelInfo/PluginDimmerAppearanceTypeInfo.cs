/*
 * Loads, for one plug-in dimmer appearance, the distinct target appearance values it maps to, and
 * builds a button mapping from each value to the dimmer's name. Fetch turns the id into an enum
 * member name and returns a cached instance if one exists. Otherwise it sets the name and Id, runs
 * DBFetch, and caches the instance whatever the query returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PluginDimmerAppearanceTypeInfo : AppearanceTypeInfo
{
    List<string> targetAppearanceTypes;
    string modelAppearanceTypeInfoId;

    PluginDimmerAppearanceTypeInfo() : base(ModelInfoObjectType.PluginDimmerAppearanceInfo)
    {
    }

    public string ModelAppearanceTypeInfoId
    {
        get { return modelAppearanceTypeInfoId; }
    }

    public static PluginDimmerAppearanceTypeInfo Fetch(uint id)
    {
        // The id is used as a position in the declared-order list of PlugInDimmer names, not
        // matched against member values. An id equal to or above the member count throws
        // IndexOutOfRangeException before the cache is checked.
        string name = Enum.GetNames(typeof(ModelAppearanceType.PlugInDimmer))[id];        

        PluginDimmerAppearanceTypeInfo appearanceTypeInfo = (PluginDimmerAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PluginDimmerAppearanceInfo, id);
        if (appearanceTypeInfo == null)
        {
            appearanceTypeInfo = new PluginDimmerAppearanceTypeInfo();
            appearanceTypeInfo.modelAppearanceTypeInfoId = name;
            appearanceTypeInfo.Id = id;
            appearanceTypeInfo.DBFetch(name);
            ModelInfoController.GetController().ModelInfoObjectCache.Add(appearanceTypeInfo);
        }

        return appearanceTypeInfo;
    }

    protected void DBFetch(string modelAppearanceValue)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("FETCHBUTMAPINFOFORPLUGINDMR", true))
        {
            db.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
            IBelridorDataReader reader = db.ExecuteReader();
            InitializeFromDatabase(reader);
        }

        // Runs after InitializeFromDatabase has filled targetAppearanceTypes. Each target,
        // trimmed, becomes a key paired with a mapping to this dimmer's name, and an empty result
        // adds no mappings.
        foreach (string s in targetAppearanceTypes)
        {
            ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
            buttonMappingInfo = ButtonMappingInfo.CreateNew(s.Trim(), ModelAppearanceTypeInfoId);
            buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(s.Trim(), buttonMappingInfo));
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Reset on each call so values from an earlier read are not carried over.
        targetAppearanceTypes = new List<string>();
        while (reader.Read()) // added this while loop to fetch record row by row as it will have multiple targetAppearanceType for a source model appearance type
        {
            targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
        }

        // to REMOVE duplicate targetAppearanceTypes
        targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
    }
}
