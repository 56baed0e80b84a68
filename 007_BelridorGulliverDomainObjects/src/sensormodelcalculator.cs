/*
 * Offers the occupancy/vacancy sensor and photocell models that a project allows, together with
 * the distinct values of each choice among them, and picks the closest model when one choice
 * changes. A single shared instance loads two model lists once each, from their database queries,
 * keeping only models that pass IsModelFiltered. Every Available property is recomputed from those
 * cached lists on each read. GetSensorModelInfo and GetPhotoCellSensorModelInfo narrow a list to
 * the models matching the new value, then score each candidate against the old model's attributes
 * with GetSensorModelSolution and return the one at the smallest distance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public class SensorModelCalculator
{
    /// <summary>
    /// Created on first use of Instance and cleared by Reset; the cached lists live on the
    /// instance, so a new instance reloads them from the database.
    /// </summary>
    private static SensorModelCalculator instance;
    /// <summary>
    /// Null until SensorModelInfos is first read, then holds the filtered occupancy/vacancy models
    /// in reader row order.
    /// </summary>
    private List<ModelInfo> sensorModelInfos;
    private List<ModelInfo> photoCellModelInfos;

    /// <summary>
    /// Private so that the only way to get an instance is through Instance.
    /// </summary>
    private SensorModelCalculator() { }

    private List<ModelInfo> SensorModelInfos
    {
        get
        {
            // The query runs only while the list is null; once loaded, an empty list is kept and
            // never reloaded for this instance.
            if (sensorModelInfos == null)
            {
                sensorModelInfos = new List<ModelInfo>();
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_OCCVACSENSORINFOS", true))
                {
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Rows give only an id; the full ModelInfo comes from ModelInfoController
                        // before filtering.
                        ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
                        if (IsModelFiltered(modelInfo))
                        {
                            sensorModelInfos.Add(modelInfo);
                        }
                    }
                }
            }
            return sensorModelInfos;
        }
    }
    public static SensorModelCalculator Instance
    {
        get
        {
            if (instance == null)
            {
                // The second null check inside the lock stops two callers that both saw null from
                // each creating an instance.
                lock (syncObject)
                {
                    if (instance == null)
                    {
                        instance = new SensorModelCalculator();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Models keep database row order; a fresh SensorFilterInfo is fetched per model on every read.
    /// </summary>
    public ReadOnlyCollection<SensorFilterInfo> AvailableModels => SensorModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id)).ToList().AsReadOnly();

    /// <summary>
    /// Gathers mounting types from every SensorInfo of a model, while matching in
    /// GetSensorModelInfo looks only at the first SensorInfo.
    /// </summary>
    public ReadOnlyCollection<SensorMountingType> AvailableMountTypes => SensorModelInfos.SelectMany(modelInfo => modelInfo.SensorInfoList).Select(sensorInfo => sensorInfo.SensorMountingType).Distinct().ToList().AsReadOnly();

    public ReadOnlyCollection<TechType> AvailableTechTypes => SensorModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).TechType).Distinct().ToList().AsReadOnly();

    /// <summary>
    /// Models whose lens angle is Unknown add nothing to this list, but they stay among the
    /// candidates when matching.
    /// </summary>
    public ReadOnlyCollection<SensorLensAngleType> AvailableSensorLensAngleTypes => SensorModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id)).Where(sensorFilterInfo => sensorFilterInfo.SensorLensAngleType != SensorLensAngleType.Unknown).Select(sensorFilterInfo => sensorFilterInfo.SensorLensAngleType).Distinct().ToList().AsReadOnly();

    public ReadOnlyCollection<int> AvailableRanges
    {
        get
        {
            // Ranges that depend on ceiling height, and models with no maximum, are left out;
            // duplicates collapse, so ranges 30, 12, 30 give 12, 30 after the sort.
            List<int> availableRange = SensorModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id)).Where(sensorFilterInfo => !sensorFilterInfo.CoverageRangeDependsOnCeilingHeight && sensorFilterInfo.MaxCoverageRange.HasValue).Select(sensorFilterInfo => sensorFilterInfo.MaxCoverageRange!.Value).Distinct().ToList();
            availableRange.Sort();
            return availableRange.AsReadOnly();
        }
    }

    public ReadOnlyCollection<FamilyType> AvailableSensorTypes
    {
        get
        {
            List<FamilyType> availableSensorTypes = SensorModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).Family).Distinct().ToList();
            // LumaAuraSeries is never offered itself; when present it is swapped for
            // LuminaOccVacSeries, which is added only if not already listed, so it appears once.
            if (availableSensorTypes.Contains(FamilyType.LumaAuraSeries))
            {
                availableSensorTypes.Remove(FamilyType.LumaAuraSeries);
                if (!availableSensorTypes.Contains(FamilyType.LuminaOccVacSeries))
                {
                    availableSensorTypes.Add(FamilyType.LuminaOccVacSeries);
                }
            }
            return availableSensorTypes.AsReadOnly();
        }
    }

    public ReadOnlyCollection<FamilyGroupType> AvailableSystemTypes => SensorModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).FamilyGroup).Distinct().ToList().AsReadOnly();

    /// <summary>
    /// Decides whether a model belongs in either cached list; both loaders call it once per
    /// database row.
    /// </summary>
    private static bool IsModelFiltered(ModelInfo modelInfo)
    {
        IEnumerable<uint> allModelInfoIdsForProduct = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
        // Reads the first SensorInfo, so each model needs at least one; First throws on an empty
        // list.
        bool isOccVacSensor = modelInfo.SensorInfoList.First().SensorTypes.IsOccVacSensor();
        bool isCommercialControlStationSensor = isOccVacSensor && modelInfo.FamilyCategoryInfoList.Any(familyCategoryInfo => familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.CommercialControlStation);
        // A model is kept only when it belongs to the product, is not an occupancy/vacancy sensor
        // in the commercial control station category, is not obsolete, has no control station
        // device info, and passes the project's own filter.
        return allModelInfoIdsForProduct.Contains(modelInfo.Id) && !isCommercialControlStationSensor && !modelInfo.IsObsolete && modelInfo.ControlStationDeviceInfo == null && Project.Fetch().IsModelFiltered(modelInfo);
    }

    /// <summary>
    /// Snapshot of one model's comparable attributes; the enum fields are cast to int to measure
    /// distance between models.
    /// </summary>
    private struct SensorModelSolution
    {
        public FamilyType SensorType;
        public FamilyGroupType SystemType;
        public SensorMountingType MountType;
        public SensorLensAngleType SensorLensAngleType;
        public TechType TechType;
        public int? Range;
        public bool AuxillaryRelay;
        public string ModelNumber;
        public SensorUsageType SensorUsageType;
        public VoltageTypes VoltageTypes;
    }
    /// <summary>
    /// Mount type and relay come from the model's first SensorInfo; every other attribute comes
    /// from its SensorFilterInfo.
    /// </summary>
    private static SensorModelSolution GetSensorModelSolution(ModelInfo modelInfo)
    {
        SensorModelSolution sensorModelSolution = new SensorModelSolution();
        SensorFilterInfo sensorFilterInfo = SensorFilterInfo.Fetch(modelInfo.Id);
        sensorModelSolution.ModelNumber = modelInfo.BelridorModelNumberBase;
        sensorModelSolution.MountType = modelInfo.SensorInfoList.First().SensorMountingType;
        sensorModelSolution.AuxillaryRelay = modelInfo.SensorInfoList.First().IsRelay;
        sensorModelSolution.Range = sensorFilterInfo.MaxCoverageRange;
        sensorModelSolution.SensorType = sensorFilterInfo.Family;
        sensorModelSolution.SystemType = sensorFilterInfo.FamilyGroup;
        sensorModelSolution.TechType = sensorFilterInfo.TechType;
        sensorModelSolution.SensorLensAngleType = sensorFilterInfo.SensorLensAngleType;
        sensorModelSolution.SensorUsageType = sensorFilterInfo.SensorUsageType;
        sensorModelSolution.VoltageTypes = sensorFilterInfo.VoltageTypes;
        return sensorModelSolution;
    }

    /// <summary>
    /// Returns the allowed sensor model that has the new value and lies closest to oldModelInfo, or
    /// the model given directly for ModelNumber; if no candidate matches, the result is null.
    /// </summary>
    public ModelInfo GetSensorModelInfo(SensorProperty changedProperty, object newValue, ModelInfo oldModelInfo)
    {
        // The Where filters below are deferred and run only when ToList is called further down,
        // reading newValue2 at that point.
        object newValue2 = newValue;
        ModelInfo selectedModelInfo = null;
        SensorModelSolution oldSensorModelSolution = GetSensorModelSolution(oldModelInfo);

        IEnumerable<ModelInfo> models = null;
        double minDistance = double.MaxValue;
        switch (changedProperty)
        {
            case SensorProperty.SensorType:
                models = SensorModelInfos.Where(modelInfo =>  SensorFilterInfo.Fetch(modelInfo.Id).Family == (FamilyType)newValue2);
                break;
            case SensorProperty.SystemType:
                models = SensorModelInfos.Where(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).FamilyGroup == (FamilyGroupType)newValue2);
                break;
            case SensorProperty.MountType:
                models = SensorModelInfos.Where(modelInfo => modelInfo.SensorInfoList.First().SensorMountingType == (SensorMountingType)newValue2);
                break;
            case SensorProperty.TechType:
                models = SensorModelInfos.Where(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).TechType == (TechType)newValue2);
                break;
            case SensorProperty.Range:
                // The value is unboxed to int?, so a null newValue matches models with no maximum
                // range, since two nulls compare equal.
                models = SensorModelInfos.Where(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).MaxCoverageRange == (int?)newValue2);
                break;
            case SensorProperty.AuxiliaryRelay:
                models = SensorModelInfos.Where(modelInfo => modelInfo.SensorInfoList.First().IsRelay == (bool)newValue2);
                break;
            case SensorProperty.SensorLensAngleType:
                models = SensorModelInfos.Where(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).SensorLensAngleType == (SensorLensAngleType)newValue2);
                break;
            case SensorProperty.ModelNumber:
                // A model number choice names its model directly, so no distance search is done.
                selectedModelInfo = ((SensorFilterInfo)newValue2).ModelInfo;
                break;
        }

        if (selectedModelInfo == null)
        {
            models.ToList().ForEach(model =>
            {
                SensorModelSolution model1SensorModelSolution = GetSensorModelSolution(model);
                // Euclidean distance over the integer values of mount, family, family group, tech
                // and lens angle, plus relay as 0 or 1; range is not scored. Example: mount
                // differing by 2 and tech by 1 gives sqrt(4+1), about 2.24.
                double distance = Math.Sqrt(
                    Math.Pow((int)model1SensorModelSolution.MountType - (int)oldSensorModelSolution.MountType, 2) +
                    Math.Pow((int)model1SensorModelSolution.SensorType - (int)oldSensorModelSolution.SensorType, 2) +
                    Math.Pow((int)model1SensorModelSolution.SystemType - (int)oldSensorModelSolution.SystemType, 2) +
                    Math.Pow((int)model1SensorModelSolution.TechType - (int)oldSensorModelSolution.TechType, 2) +
                    Math.Pow((int)model1SensorModelSolution.SensorLensAngleType - (int)oldSensorModelSolution.SensorLensAngleType, 2) +
                    Math.Pow((model1SensorModelSolution.AuxillaryRelay ? 0 : 1) - (oldSensorModelSolution.AuxillaryRelay ? 0 : 1), 2)
                    );

                // Strict less-than means that on a tie the model earlier in list order wins.
                if (distance < minDistance)
                {
                    minDistance = distance;
                    selectedModelInfo = model;
                }
            });
        }
        return selectedModelInfo;
    }

    /// <summary>
    /// Clears only the static reference; the next Instance read builds a fresh object that reloads
    /// both model lists.
    /// </summary>
    public void Reset()
    {
        instance = null;
    }

    /// <summary>
    /// Loaded and cached like SensorModelInfos, but from the photocell query.
    /// </summary>
    private List<ModelInfo> PhotoCellModelInfos
    {
        get
        {
            if (photoCellModelInfos == null)
            {
                photoCellModelInfos = new List<ModelInfo>();
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_PHOTOCELLSENSORINFOS", true))
                {
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
                        if (IsModelFiltered(modelInfo))
                        {
                            photoCellModelInfos.Add(modelInfo);
                        }
                    }
                }
            }
            return photoCellModelInfos;
        }
    }

    public ReadOnlyCollection<SensorFilterInfo> AvailablePhotoCellModels => PhotoCellModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id)).ToList().AsReadOnly();

    public ReadOnlyCollection<SensorUsageType> AvailableSensorUsageTypes => PhotoCellModelInfos.Select(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).SensorUsageType).Distinct().ToList().AsReadOnly();

    public ReadOnlyCollection<VoltageTypes> AvailableSensorVoltageTypes
    {
        get
        {
            Project project = Project.Fetch();
            // Gathers the voltage flags of every photocell model before duplicates are removed
            // below.
            IEnumerable<VoltageTypes> availableVoltageTypes = new List<VoltageTypes>();
            foreach (ModelInfo modelInfo in PhotoCellModelInfos)
            {
                availableVoltageTypes = availableVoltageTypes.Concat(modelInfo.VoltageTypeList);
            }
            List<VoltageTypes> availableVoltageTypesWithProjectVoltage = new List<VoltageTypes>();
            foreach (VoltageTypes availableVoltageType in availableVoltageTypes.Distinct())
            {
                // A voltage is kept if it shares any flag with the project's most common or
                // alternate voltage; a demo project keeps every voltage.
                if ((availableVoltageType & (project.MostCommonVoltage | project.AlternateVoltage)) > 0 || project.IsDemoProject)
                {
                    availableVoltageTypesWithProjectVoltage.Add(availableVoltageType);
                }
            }
            return availableVoltageTypesWithProjectVoltage.AsReadOnly();
        }
    }

    /// <summary>
    /// Works like GetSensorModelInfo, but for photocells, choosing by usage or voltage and scoring
    /// on those two attributes alone.
    /// </summary>
    public ModelInfo GetPhotoCellSensorModelInfo(SensorProperty changedProperty, object newValue, ModelInfo oldModelInfo)
    {
        object newValue2 = newValue;
        ModelInfo selectedModelInfo = null;
        SensorModelSolution oldSensorModelSolution = GetSensorModelSolution(oldModelInfo);

        IEnumerable<ModelInfo> models = null;
        switch (changedProperty)
        {
            case SensorProperty.SensorUsageType:
                models = PhotoCellModelInfos.Where(modelInfo => SensorFilterInfo.Fetch(modelInfo.Id).SensorUsageType == (SensorUsageType)newValue2);
                break;
            case SensorProperty.SensorVoltageType:
                // A model matches only when its voltage flags include every flag of the chosen
                // value; a model with extra flags still matches.
                models = PhotoCellModelInfos.Where(modelInfo => (SensorFilterInfo.Fetch(modelInfo.Id).VoltageTypes & (VoltageTypes)newValue2) == (VoltageTypes)newValue2);
                break;
            case SensorProperty.ModelNumber:
                selectedModelInfo = ((SensorFilterInfo)newValue2).ModelInfo;
                break;
        }

        if (selectedModelInfo == null)
        {
            double minDistance = double.MaxValue;

            if (selectedModelInfo == null)
            {
                models.ToList().ForEach(model =>
                {
                    SensorModelSolution model1SensorModelSolution = GetSensorModelSolution(model);
                    // Distance uses only the integer values of the voltage flags and the usage
                    // type, so the model's other attributes do not affect the choice.
                    double distance = Math.Sqrt(
                        Math.Pow((int)model1SensorModelSolution.VoltageTypes - (int)oldSensorModelSolution.VoltageTypes, 2) +
                        Math.Pow((int)model1SensorModelSolution.SensorUsageType - (int)oldSensorModelSolution.SensorUsageType, 2)
                        );

                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        selectedModelInfo = model;
                    }
                });
            }
        }
        return selectedModelInfo;
    }
    /// <summary>
    /// Lock object for Instance; as a static field initializer it is set before any static member
    /// is first used.
    /// </summary>
    private static object syncObject = new object();
}
