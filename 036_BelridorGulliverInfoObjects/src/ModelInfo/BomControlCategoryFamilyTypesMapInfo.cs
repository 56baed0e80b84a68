/*
 * Builds, on first use, two static lookups that assign report control categories. One maps each
 * control category to the family types it covers, and the other maps individual models to a
 * category. GetControlCategory prefers the per-model mapping and falls back to the category whose
 * family list contains the model's first family type. AvailableControlCategories takes its items
 * from the keys of the family map, ordered by their SortOrder extension.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class BomControlCategoryFamilyTypesMapInfo
{
    private static readonly object syncLock = new();
    private static Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> controlCategoryToFamilyTypesMap;

    private static IDictionary<ModelInfo, ReportControlCategoryTypeOptions> modelInfosToControlCatagoryMapping;
    private static ObservableCollection<ReportControlCategoryTypeOptions> availableControlCategories = null;

    private BomControlCategoryFamilyTypesMapInfo()
    {
    }

    public static Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> ControlCategoryToFamilyTypesMap
    {
        get
        {
            // Double-checked locking: the map is built in a local dictionary and assigned only
            // when complete, so other threads see either null or the finished map.
            if (controlCategoryToFamilyTypesMap == null)
            {
                lock (syncLock)
                {
                    if (controlCategoryToFamilyTypesMap == null)
                    {
                        var tmpControlCategoryToFamilyTypesMap =
                            new Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>>();
                        using (
                            var cmd = DataAccessManager.NewModelInfoProvider(
                                "SEL_FAMTYPETOCTRLCATMAP"))
                        {
                            var dataReader = cmd.ExecuteReader();

                            while (dataReader.Read())
                            {
                                // GetInt32 and GetInt64 return nullables here, and .Value throws
                                // InvalidOperationException for a null column.
                                var familyType = (FamilyType) dataReader.GetInt32("FAMILYTYPEID").Value;
                                var controlCatOption =
                                    (ReportControlCategoryTypeOptions) dataReader.GetInt64("CONTROLCATEGORYID")
                                    .Value;

                                // Rows are grouped by category. Example: rows (F1, A), (F2, A) and
                                // (F3, B) give A mapped to [F1, F2] and B mapped to [F3].
                                if (!tmpControlCategoryToFamilyTypesMap.ContainsKey(controlCatOption))
                                {
                                    tmpControlCategoryToFamilyTypesMap.Add(controlCatOption, new List<FamilyType>());
                                }

                                tmpControlCategoryToFamilyTypesMap[controlCatOption].Add(familyType);
                            }
                        }

                        controlCategoryToFamilyTypesMap = tmpControlCategoryToFamilyTypesMap;
                    }
                }
            }

            return controlCategoryToFamilyTypesMap;
        }
    }

    public static IDictionary<ModelInfo, ReportControlCategoryTypeOptions> ModelInfosToControlCatagoryMapping
    {
        get
        {
            if (modelInfosToControlCatagoryMapping == null)
            {
                // Also built in a local dictionary and assigned only at the end.
                var tmpModelInfosToControlCatagoryMapping =
                    new Dictionary<ModelInfo, ReportControlCategoryTypeOptions>();
                using (
                    var cmd = DataAccessManager.NewModelInfoProvider(
                        "SEL_MODELINFOCTRLCATMAPPING"))
                {
                    var dataReader = cmd.ExecuteReader();

                    while (dataReader.Read())
                    {
                        var controlCatOption =
                            (ReportControlCategoryTypeOptions) dataReader.GetNotNullUInt32("CONTROLCATEGORYID");
                        var modelInfo =
                            ModelInfoController.GetController()
                                .GetModelInfo(dataReader.GetNotNullUInt32("ModelInfoID"));

                        // Dictionary.Add throws ArgumentException if the same ModelInfo comes back
                        // twice, so each model must have a single row.
                        tmpModelInfosToControlCatagoryMapping.Add(modelInfo, controlCatOption);
                    }
                }

                modelInfosToControlCatagoryMapping = tmpModelInfosToControlCatagoryMapping;
            }

            return modelInfosToControlCatagoryMapping;
        }
    }

    public static ObservableCollection<ReportControlCategoryTypeOptions> AvailableControlCategories
    {
        get
        {
            if (availableControlCategories == null)
            {
                // Filled once, from the categories present in the family map at that time.
                var tmpAvailableControlCategories = new ObservableCollection<ReportControlCategoryTypeOptions>();
                foreach (var controlcategory in ControlCategoryToFamilyTypesMap.Keys
                             .OrderBy(x => x.SortOrder())
                        )
                {
                    tmpAvailableControlCategories.Add(controlcategory);
                }

                availableControlCategories = tmpAvailableControlCategories;
            }

            return availableControlCategories;
        }
    }

    public static ReportControlCategoryTypeOptions GetControlCategory(ModelInfo modelInfo)
    {
        var reportControlCategory = ReportControlCategoryTypeOptions.None;

        // A direct model mapping wins even when the model's family also appears in the family map.
        if (ModelInfosToControlCatagoryMapping.ContainsKey(modelInfo))
        {
            reportControlCategory = ModelInfosToControlCatagoryMapping[modelInfo];
        }
        else
        {
            // Only the first entry of FamilyCategoryInfoList is checked, so the list must not be
            // empty. When no category lists that family, FirstOrDefault yields a default pair and
            // the result is the enum's zero value. When several categories list it, the first in
            // the dictionary's enumeration wins.
            reportControlCategory = ControlCategoryToFamilyTypesMap.FirstOrDefault(a =>
                a.Value.Contains(modelInfo.FamilyCategoryInfoList[0].FamilyType)).Key;
        }

        return reportControlCategory;
    }
}
