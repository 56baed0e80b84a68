/*
 * Loads, for one handheld keypad appearance kit, the distinct target appearance values it maps to,
 * and builds a button mapping for each. Fetch checks the id against the PicoKits enum and returns
 * a cached instance when the shared model cache has one. Otherwise it names a new instance after
 * the enum member, reads its target rows through DBFetch and InitializeFromDatabase, and caches
 * the instance. The mappings go into the inherited buttonMappingInfoList, keyed by the trimmed
 * target value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

using DiagnosticsTrace = System.Diagnostics.Trace;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PicoAppearanceTypeInfo : AppearanceTypeInfo
{
    /// <summary>
    /// Holds the distinct target appearance values from the latest read; InitializeFromDatabase
    /// refills it on each call.
    /// </summary>
    List<string> targetAppearanceTypes = [];
    string modelAppearanceTypeInfoId = string.Empty;

    PicoAppearanceTypeInfo() : base(ModelInfoObjectType.PicoAppearanceTypeInfo)
    {

    }

    public string ModelAppearanceTypeInfoId
    {
        get { return modelAppearanceTypeInfoId; }
    }

    public static PicoAppearanceTypeInfo Fetch(uint id)
    {
        // verify this id is a PicoKits
        string name = Enum.GetName(typeof(ModelAppearanceType.PicoKits), (ModelAppearanceType.PicoKits)id);
        // Enum.GetName returns null for a number that no PicoKits member carries, so such an id is
        // traced and rejected before any cache or database access.
        if (name == null)
        {
            DiagnosticsTrace.TraceError($"{nameof(PicoAppearanceTypeInfo)}.{nameof(Fetch)}: id {id} is not a defined {nameof(ModelAppearanceType.PicoKits)} enum value");
            throw new ArgumentOutOfRangeException(nameof(id), $"{nameof(PicoAppearanceTypeInfo)}.{nameof(Fetch)}: id {id} is not a defined {nameof(ModelAppearanceType.PicoKits)} enum value");
        }

        PicoAppearanceTypeInfo appearanceTypeInfo = (PicoAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PicoAppearanceTypeInfo, id);
        // On a miss, the name and Id are set before DBFetch because the mapping loop reads
        // ModelAppearanceTypeInfoId. The instance is cached whatever the query returned, even with
        // no target rows.
        if (appearanceTypeInfo == null)
        {
            appearanceTypeInfo = new PicoAppearanceTypeInfo();
            appearanceTypeInfo.modelAppearanceTypeInfoId = name;
            appearanceTypeInfo.Id = id;
            appearanceTypeInfo.DBFetch(name);
            ModelInfoController.GetController().ModelInfoObjectCache.Add(appearanceTypeInfo);
        }

        return appearanceTypeInfo;
    }

    protected void DBFetch(string modelAppearanceValue)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPPICO", true))
        {
            db.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
            IBelridorDataReader reader = db.ExecuteReader();
            InitializeFromDatabase(reader);
        }

        // Each target value is trimmed and becomes one pair: the value and a mapping from it to
        // this kit's name. No rows means no mappings.
        foreach (string s in targetAppearanceTypes)
        {
            ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
            buttonMappingInfo = ButtonMappingInfo.CreateNew(s.Trim(), ModelAppearanceTypeInfoId);
            buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(s.Trim(), buttonMappingInfo));
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        targetAppearanceTypes = [];
        while (reader.Read())
        {
            targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
        }
        // Distinct keeps the first occurrence of each exact string, in the order the rows were
        // read.
        targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
    }

}
