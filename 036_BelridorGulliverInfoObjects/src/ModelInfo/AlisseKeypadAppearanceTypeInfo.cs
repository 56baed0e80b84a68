/*
 * Builds and caches the button mappings for one Alisse keypad appearance. Fetch turns a numeric id
 * into the matching ModelAppearanceType.AlisseKeypads name and returns a cached instance if one
 * exists. Otherwise it loads the distinct target appearance values for that source name, creates
 * one ButtonMappingInfo per value and caches the object. The lookups are inherited from
 * AppearanceTypeInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class AlisseKeypadAppearanceTypeInfo : AppearanceTypeInfo
{
    private List<string> targetAppearanceTypes;

    private AlisseKeypadAppearanceTypeInfo() : base(ModelInfoObjectType.AlisseAppearanceTypeInfo)
    {
    }

    public string ModelAppearanceTypeInfoId { get; private set; }

    public static AlisseKeypadAppearanceTypeInfo Fetch(uint id)
    {
        var ids = System.Enum.GetNames(typeof(ModelAppearanceType.AlisseKeypads));
        // The id is a position in the enum's declared names, so an id at or beyond the name count
        // throws before the cache is consulted.
        var modelAppearanceTypeInfoId = ids[id];

        var obj = (AlisseKeypadAppearanceTypeInfo) ModelInfoController.GetController().ModelInfoObjectCache.Get(
            ModelInfoObjectType.AlisseAppearanceTypeInfo, id);

        if (obj == null)
        {
            obj = new AlisseKeypadAppearanceTypeInfo();
            // Set before DBFetch because each ButtonMappingInfo is created from this property.
            obj.ModelAppearanceTypeInfoId = modelAppearanceTypeInfoId;
            obj.Id = id;
            obj.DBFetch(modelAppearanceTypeInfoId);
            ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
        }

        return obj;
    }

    protected void DBFetch(string modelAppearanceValue)
    {
        using (var cmd = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORKYPD"))
        {
            cmd.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

            var dataReader = cmd.ExecuteReader();
            InitializeFromDatabase(dataReader);
        }

        // Values are trimmed only here, after Distinct has run on the raw strings, so two rows
        // that differ only by surrounding spaces produce two entries under one key.
        targetAppearanceTypes.ForEach(targetAppearanceType =>
        {
            var buttonMappingInfo = ButtonMappingInfo.CreateNew(targetAppearanceType.Trim(), ModelAppearanceTypeInfoId);

            buttonMappingInfoList.Add(
                new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceType.Trim(), buttonMappingInfo));
        });
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        targetAppearanceTypes = new List<string>();

        while (reader.Read())
            targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));

        targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
    }
}
