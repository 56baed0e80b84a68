/*
 * Builds and caches the mappings for one Architrave keypad appearance. Fetch maps a numeric id to
 * a ModelAppearanceType.ArchitraveKeypads name, returns the cached instance if there is one, and
 * otherwise runs DBFetch and caches the result. DBFetch runs two queries on the same source name.
 * The first yields distinct target values that become ButtonMappingInfo entries, and the second
 * yields target values that become FaceplateEngravingMappingInfo entries, both keyed by the
 * trimmed target value.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class ArchitraveAppearanceTypeInfo : AppearanceTypeInfo
{
    private List<string> targetAppearanceTypes;
    private string modelAppearanceTypeInfoId;

    private ArchitraveAppearanceTypeInfo() : base(ModelInfoObjectType.ArchitraveAppearanceTypeInfo)
    {
    }

    public string ModelAppearanceTypeInfoId => modelAppearanceTypeInfoId;

    public static ArchitraveAppearanceTypeInfo Fetch(uint id)
    {
        var ids = System.Enum.GetNames(typeof(ModelAppearanceType.ArchitraveKeypads));
        // The id indexes the enum's declared names, so an out-of-range id throws before any cache
        // lookup.
        var modelAppearanceTypeInfoId = ids[id];

        var obj = (ArchitraveAppearanceTypeInfo) ModelInfoController.GetController().ModelInfoObjectCache.Get(
            ModelInfoObjectType.ArchitraveAppearanceTypeInfo, id);

        if (obj == null)
        {
            obj = new ArchitraveAppearanceTypeInfo();
            // Assigned before DBFetch because both kinds of mapping are created from
            // ModelAppearanceTypeInfoId.
            obj.modelAppearanceTypeInfoId = modelAppearanceTypeInfoId;
            obj.Id = id;
            obj.DBFetch(modelAppearanceTypeInfoId);
            ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
        }

        return obj;
    }

    protected void DBFetch(string modelAppearanceValue)
    {
        using (var cmd = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPARCHKYPD"))
        {
            cmd.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

            var dataReader = cmd.ExecuteReader();
            // InitializeFromDatabase fills targetAppearanceTypes, which the loop below reads, so
            // this call must come first.
            InitializeFromDatabase(dataReader);
        }


        foreach (var value in targetAppearanceTypes)
        {
            var buttonMappingInfo = new ButtonMappingInfo();

            buttonMappingInfo = ButtonMappingInfo.CreateNew(value.Trim(), ModelAppearanceTypeInfoId);
            buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(value.Trim(),
                buttonMappingInfo));
        }

        using (var cmd = DataAccessManager.NewModelInfoProvider("FetchFPEngrMapForArchitraveKP"))
        {
            cmd.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

            var dataReader = cmd.ExecuteReader();

            // Unlike the button targets, these rows are not deduplicated when read, so a repeated
            // target value is skipped here to keep one entry per key.
            while (dataReader.Read())
            {
                var targetFPEngrAppearanceType = dataReader.GetString("TARGETMODELAPPEARANCEVALUE");
                if (FaceplateEngravingMappingInfoList.Any(pair => pair.Key == targetFPEngrAppearanceType.Trim()))
                    continue;
                var faceplateEngravingMappingInfo = new FaceplateEngravingMappingInfo();

                faceplateEngravingMappingInfo =
                    FaceplateEngravingMappingInfo.CreateNew(targetFPEngrAppearanceType.Trim(),
                        ModelAppearanceTypeInfoId);
                FaceplateEngravingMappingInfoList.Add(
                    new KeyValuePair<string, FaceplateEngravingMappingInfo>(targetFPEngrAppearanceType.Trim(),
                        faceplateEngravingMappingInfo));
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        targetAppearanceTypes = new List<string>();

        while (reader.Read())
            targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));

        targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
    }
}
