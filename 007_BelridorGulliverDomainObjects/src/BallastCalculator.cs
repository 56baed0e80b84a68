/*
 * Answers which dimming ballast models and interfaces can drive a fluorescent load, using two
 * catalogue result sets that are loaded once and cached on a private singleton. The
 * default-ballast map, keyed by load type, seeds every filtered list and decides whether a load
 * type counts as fluorescent. The filter table holds one row per supported combination of ballast,
 * load type, lamp count, wattage range, dimming range and lamp type, and is searched with
 * DataTable.Select expressions built by CreateSelectExpression. GetFilteredBallastList narrows
 * table rows by product load types, activity, obsolescence, voltage bitmask, certificates and
 * location flags. GetValuesForBallast fills unspecified lamp settings and the ballast factor from
 * the first matching row. A zero argument means unspecified throughout, so it is left out of every
 * filter.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Only static members are public; the private constructor and single instance exist so the two
    /// caches live in instance fields reached through Instance.
    /// </summary>
    public partial class BallastCalculator
    {
        /// <summary>
        /// Created eagerly with the type; both caches start null, are filled on first use, and are
        /// then kept for the life of the process with no reload path, so later catalogue or
        /// configuration changes are not seen.
        /// </summary>
        private static BallastCalculator instance = new BallastCalculator();

        /// <summary>
        /// These names must match the columns returned by sel_BallastFilterData and
        /// sel_DefBallastInfoForLoadType, and they are also spliced verbatim into Select filter
        /// strings.
        /// </summary>
        const string loadTypeColumnName = "LoadTypeID";
        /// <summary>
        /// Holds the upper end of a ballast's lamp wattage range, and MinLampWattage holds the
        /// lower end; a requested wattage matches when it lies between them inclusive.
        /// </summary>
        const string maxLampWattageColumnName = "LampWattage";
        const string minLampWattageColumnName = "MinLampWattage";
        const string numberOfLampsColumnName = "NumberOfLamps";
        const string dimmingRangeTypeColumnName = "DimmingRangeTypeID";
        const string lampTypeColumnName = "LampTypeID";
        const string ballastInfoIDColumnName = "BallastInfoID";
        const string ballastFactorColumnName = "BallastFactor";

        /// <summary>
        /// Several rows may share a BallastInfoID, one per supported combination, so lookups by
        /// ballast take the first matching row.
        /// </summary>
        DataTable ballastFilterDataTable;
        /// <summary>
        /// Active default ballasts per load type, kept in reader order; index 0 is the fallback
        /// default when no smart ballast qualifies.
        /// </summary>
        Dictionary<LoadType, List<ModelInterfaceInfoPair>> defaultBallastModelAndInterfaceForLoadTypeDictionary;
        /// <summary>
        /// Factor used when none is read from the filter table, and for the unspecified default
        /// ballast.
        /// </summary>
        public static float DefaultBallastFactorValue => 1.0F;
        /// <summary>
        /// Bounds exposed for callers; factors read from the filter table are passed back as
        /// stored.
        /// </summary>
        public static float MinBallastFactor => 0.3F;
        public static float MaxBallastFactor => 1.5F;

        private BallastCalculator()
        {
        }

        static DataTable BallastFilterDataTable
        {
            get
            {
                if (Instance.ballastFilterDataTable == null)
                {
                    // Typed columns are declared before loading so that Select comparisons and the
                    // casts in this class (uint ids, enum load types, float factors) see these
                    // types rather than ones inferred by the provider.
                    DataTable dt = new DataTable();

                    dt.Columns.Add(loadTypeColumnName, typeof(LoadType));
                    dt.Columns.Add(maxLampWattageColumnName, typeof(Int32));
                    dt.Columns.Add(minLampWattageColumnName, typeof(Int32));
                    dt.Columns.Add(numberOfLampsColumnName, typeof(Int32));
                    dt.Columns.Add(dimmingRangeTypeColumnName, typeof(DimmingRangeType));
                    dt.Columns.Add(lampTypeColumnName, typeof(LampType));
                    dt.Columns.Add(ballastInfoIDColumnName, typeof(uint));
                    dt.Columns.Add(ballastFactorColumnName, typeof(float));

                    using (IDBProvider provider = DataAccessManager.NewModelInfoDataSetProvider("sel_BallastFilterData"))
                    {
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        // DisplayCustomBallasts is read only at first load, and because the table
                        // is cached, changing it later does not change which rows are present.
                        parameters.Add("DISPLAYCUSTOMBALLASTS", GulliverConfiguration.Instance.DisplayCustomBallasts);
                        provider.LoadDataTable(dt, parameters);
                    }
                    Instance.ballastFilterDataTable = dt;
                }
                return Instance.ballastFilterDataTable;
            }
        }

        static Dictionary<LoadType, List<ModelInterfaceInfoPair>> DefaultBallastModelAndInterfaceForLoadTypeDictionary
        {
            get
            {
                if (Instance.defaultBallastModelAndInterfaceForLoadTypeDictionary == null)
                {
                    Dictionary<LoadType, List<ModelInterfaceInfoPair>> loadTypeVsBallastModelInfoPairDict = new Dictionary<LoadType, List<ModelInterfaceInfoPair>>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DefBallastInfoForLoadType", true))
                    {
                        var loadTypeReader = provider.ExecuteReader();
                        while (loadTypeReader.Read())
                        {
                            LoadType key = (LoadType)loadTypeReader.GetNotNullInt32(loadTypeColumnName);
                            BallastInfo ballastInfo = BallastInfo.Fetch(loadTypeReader.GetNotNullUInt32(ballastInfoIDColumnName));
                            ModelInfo ballastModelInfo = ballastInfo.ModelInfo;
                            uint? defaultInterfaceModelInfoId = loadTypeReader.GetUInt32("InterfaceModelInfoID");

                            // Inactive ballasts are dropped here, so a load type whose defaults
                            // are all inactive gets no key; it is then treated as non-fluorescent
                            // and gets null defaults.
                            if (ballastInfo.IsActive)
                            {
                                if (!loadTypeVsBallastModelInfoPairDict.ContainsKey(key))
                                {
                                    loadTypeVsBallastModelInfoPairDict.Add(key, new List<ModelInterfaceInfoPair>());
                                }

                                // A null InterfaceModelInfoID yields a pair with no interface;
                                // GetFilteredBallastList checks whether any default has an
                                // interface to choose its branch.
                                if (!defaultInterfaceModelInfoId.HasValue)
                                {
                                    loadTypeVsBallastModelInfoPairDict[key].Add(new ModelInterfaceInfoPair(ballastModelInfo, null, key));
                                }
                                else
                                {
                                    loadTypeVsBallastModelInfoPairDict[key].Add(new ModelInterfaceInfoPair(ballastModelInfo, ModelInfoController.GetController().GetModelInfo(defaultInterfaceModelInfoId.Value), key));
                                }
                            }

                        }
                    }

                    Instance.defaultBallastModelAndInterfaceForLoadTypeDictionary = loadTypeVsBallastModelInfoPairDict;
                }
                return Instance.defaultBallastModelAndInterfaceForLoadTypeDictionary;
            }
        }

        private static BallastCalculator Instance
        {
            get
            {
                return instance;
            }
        }

        private static VoltageTypes FilterVoltageTypes
        {
            get
            {
                // Starts with no voltages. Any view other than the two handled leaves it 0, and
                // because a row is admitted only when (model voltages & filter) > 0, such a view
                // lets no table rows through and only the defaults are returned.
                VoltageTypes voltageTypes = 0;
                PreferenceEnumerations.ToolboxDeviceViewType preferenceView = (PreferenceEnumerations.ToolboxDeviceViewType)Singleton<PreferenceManager>.Instance.GetPreferenceValue("ToolboxFilter", "BallastList");
                switch (preferenceView)
                {
                    case PreferenceEnumerations.ToolboxDeviceViewType.ApplyLocationFilter:
                        // The stored city id is boxed as int, so it is unboxed to int first;
                        // unboxing it straight to uint would throw.
                        LocationCityInfo locationCityInfo = LocationCityInfo.Fetch((uint)(int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("ToolboxFilter", "LocationCityID"));
                        voltageTypes = locationCityInfo.VoltageTypes;
                        break;

                    case PreferenceEnumerations.ToolboxDeviceViewType.ShowAll:
                        // Int32.MaxValue sets every bit except the sign bit, so any model with a
                        // voltage flag in those bits passes.
                        voltageTypes = (VoltageTypes)Int32.MaxValue;
                        break;

                }
                return voltageTypes;
            }
        }

        public static ModelInterfaceInfoPair GetDefaultBallastForLoadType(LoadType loadType)
        {
            // A smart ballast, when one qualifies, takes precedence over list order; otherwise the
            // first voltage-filtered default is returned. Null is returned when the load type has
            // no defaults.
            var availableDefaultModels = GetDefaultBallastCollectionForLoadType(loadType);
            if (availableDefaultModels != null && availableDefaultModels.Count > 0)
            {
                ModelInterfaceInfoPair defaultSmartBallast = GetSmartBallast(availableDefaultModels, loadType);
                return defaultSmartBallast ?? availableDefaultModels[0];
            }
            return null;
        }

        public static ModelInterfaceInfoPair GetSmartBallast(ReadOnlyCollection<ModelInterfaceInfoPair> modelInterfaceInfoPairs, LoadType loadType)
        {
            // The candidate is the first pair whose model has an enclosure device. It is returned
            // only for ELVActiveFlorescentSmartBallastPhaseCut loads when the configured product
            // type passes IsQuantumResiOrRadioRa3; otherwise null is returned so the caller falls
            // back.
            ModelInterfaceInfoPair quantumBallastModel = modelInterfaceInfoPairs.FirstOrDefault(b => b.ModelInfo.EnclosureDeviceInfo != null);
            if ((loadType == LoadType.ELVActiveFlorescentSmartBallastPhaseCut) && (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) && quantumBallastModel != null)
            {
                return quantumBallastModel;
            }
            return null;
        }

        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetDefaultBallastCollectionForLoadType(LoadType loadType)
        {
            if (DefaultBallastModelAndInterfaceForLoadTypeDictionary.ContainsKey(loadType))
            {
                var availableDefaultModels = new List<ModelInterfaceInfoPair>();
                var projectVoltages = Project.Fetch();
                var defaultBallastModels = DefaultBallastModelAndInterfaceForLoadTypeDictionary[loadType].AsReadOnly();
                // Keeps defaults whose voltage list holds either the project's most common or its
                // alternate voltage; a default listing neither is dropped.
                foreach (var ballastInfoPair in defaultBallastModels)
                {
                    if (ballastInfoPair.ModelInfo.VoltageTypeList.Contains(projectVoltages.MostCommonVoltage) ||
                        ballastInfoPair.ModelInfo.VoltageTypeList.Contains(projectVoltages.AlternateVoltage))
                        availableDefaultModels.Add(ballastInfoPair);
                }
                // If no default fits the project voltages, the whole unfiltered list is returned
                // instead, so a load type that has a key never yields an empty default collection.
                if (availableDefaultModels.Count == 0)
                    availableDefaultModels = DefaultBallastModelAndInterfaceForLoadTypeDictionary[loadType];
                return availableDefaultModels.AsReadOnly();
            }
            // Null, not an empty list, marks a load type with no defaults, and callers test for
            // null.
            return null;
        }

        public static ModelInterfaceInfoPair GetBallast(ModelInfo ballastInfo, ModelInfo ballastInterface, LoadType loadType)
        {
            return new ModelInterfaceInfoPair(ballastInfo, ballastInterface, loadType);
        }

        public static ModelInterfaceInfoPair GetBallast(ModelInfo ballastInfo, ModelInfo ballastInterface, LoadType loadType, bool isObsolete)
        {
            return new ModelInterfaceInfoPair(ballastInfo, ballastInterface, loadType, isObsolete);
        }

        /// <summary>
        /// Shorthand without location data, so the location obsolete check is skipped.
        /// </summary>
        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType, VoltageTypes voltageType, bool isObsoleteBallastRequired, ReadOnlyCollection<CertificateInfo> requiredCertificateInfos, bool isDemoProject)
        {
            return GetFilteredBallastList(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, voltageType, isObsoleteBallastRequired, requiredCertificateInfos, isDemoProject, null, false);
        }

        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType, VoltageTypes voltageType, bool isObsoleteBallastRequired, ReadOnlyCollection<CertificateInfo> requiredCertificateInfos, bool isDemoProject, uint? locationCountryInfoID, bool isLocationOverrideEnabled)
        {
            // The result always begins with the voltage-filtered defaults, whatever the lamp
            // settings, and table matches are appended after them in table order.
            List<ModelInterfaceInfoPair> modelInterfaceInfoList = new List<ModelInterfaceInfoPair>();
            var defaultBallasts = GetDefaultBallastCollectionForLoadType(loadType);
            // Load types without defaults get an empty list.
            if (defaultBallasts == null)
                return modelInterfaceInfoList.AsReadOnly();

            modelInterfaceInfoList.AddRange(defaultBallasts);

            string selectExpression;
            DataTable defaultBallastFilterDataTable = BallastFilterDataTable;

            // When any default carries an interface, candidates are expanded per ballast interface
            // so each ballast/interface pair is listed separately; otherwise one pair per ballast
            // model is listed with no interface.
            if (defaultBallasts.Any(p => p.InterfaceModelInfo != null))
            {
                // The expression includes the load type, so rows for other load types are excluded
                // unless loadType is 0.
                selectExpression = CreateSelectExpression(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType);

                foreach (var row in defaultBallastFilterDataTable.Select(selectExpression))
                {
                    // Rows whose load type the current product does not offer are skipped.
                    if (ProductInfo.Instance.LoadTypes.Contains((LoadType)row[loadTypeColumnName]) == false)                       
                        continue;
                    BallastInfo ballastInfo = BallastInfo.Fetch((uint)row[ballastInfoIDColumnName]);

                    // Obsolete ballasts are kept only when isObsoleteBallastRequired is true, and
                    // inactive ones are never kept.
                    if (ballastInfo.IsActive && (isObsoleteBallastRequired || !ballastInfo.IsObsolete))
                    {
                        foreach (var interfaceInfo in ballastInfo.BallastInterfaceInfoList)
                        {
                            var infoObject = ballastInfo.ModelInfo;
                            var modelExists = modelInterfaceInfoList.Where(p => p.ModelInfo == infoObject);
                            var interfaceExists = modelExists.Where(p => p.InterfaceModelInfo == interfaceInfo.InterfaceModelInfo);

                            // A pair is added only when the same model with the same interface is
                            // not listed yet, the interface belongs to the requested load type,
                            // the model shares at least one voltage bit with voltageType, and no
                            // required certificate is unavailable for it.
                            if ((modelExists.Count() == 0 || interfaceExists.Count() == 0) 
                                && interfaceInfo.LoadType == loadType 
                                && (infoObject.VoltageTypes & voltageType) > 0
                                && IsModelMeetsCerificatesRequirements(infoObject, requiredCertificateInfos, isDemoProject))
                            {
                                // Outside demo projects, and unless location override is enabled,
                                // a model flagged obsolete for the given country is skipped; here
                                // continue skips only this interface.
                                if (!isDemoProject && !isLocationOverrideEnabled && locationCountryInfoID.HasValue && ProductInfoHelper.GetOverrideFlagTypeForLocation(locationCountryInfoID.Value, infoObject.Id) == OverrideFlagType.Obsolete)
                                {
                                    continue;
                                }
                                modelInterfaceInfoList.Add(new ModelInterfaceInfoPair(infoObject, interfaceInfo.InterfaceModelInfo, loadType, ballastInfo.IsObsolete));
                            }
                        }
                    }                   
                }
            }
            else
            {
                selectExpression = CreateSelectExpression(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType);
                foreach (var row in defaultBallastFilterDataTable.Select(selectExpression))
                {
                    if (ProductInfo.Instance.LoadTypes.Contains((LoadType)row[loadTypeColumnName]) == false)
                        continue;
                    BallastInfo ballastInfo = BallastInfo.Fetch((uint)row[ballastInfoIDColumnName]);

                    if (ballastInfo.IsActive && (isObsoleteBallastRequired || !ballastInfo.IsObsolete))
                    {
                        var infoObject = ballastInfo.ModelInfo;
                        // Duplicates are checked by model alone, because no interface is attached
                        // in this branch.
                        if (!modelInterfaceInfoList.Exists(p => p.ModelInfo == infoObject) && (infoObject.VoltageTypes & voltageType) > 0 &&
                            IsModelMeetsCerificatesRequirements(infoObject, requiredCertificateInfos, isDemoProject))
                        {
                            // Same location check as above; here continue moves on to the next
                            // row.
                            if (!isDemoProject && !isLocationOverrideEnabled && locationCountryInfoID.HasValue && ProductInfoHelper.GetOverrideFlagTypeForLocation(locationCountryInfoID.Value, infoObject.Id) == OverrideFlagType.Obsolete)
                            {
                                continue;
                            }
                            modelInterfaceInfoList.Add(new ModelInterfaceInfoPair(infoObject, null, loadType, ballastInfo.IsObsolete));
                        }
                    }
                }
            }
            if (modelInterfaceInfoList.Count == 0)
                modelInterfaceInfoList.AddRange(defaultBallasts);
            return modelInterfaceInfoList.AsReadOnly();
        }

        /// <summary>
        /// Defaults to no required certificates and a non-demo project.
        /// </summary>
        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType, VoltageTypes voltageType, bool isObsoleteBallastRequired)
        {
            return GetFilteredBallastList(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, voltageType, isObsoleteBallastRequired, null, false);
        }

        /// <summary>
        /// Obsolete ballasts are excluded.
        /// </summary>
        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType, VoltageTypes voltageType)
        {
            return GetFilteredBallastList(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, voltageType, false);
        }

        /// <summary>
        /// The voltage filter comes from the toolbox preferences through FilterVoltageTypes.
        /// </summary>
        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType)
        {
            return GetFilteredBallastList(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, FilterVoltageTypes);
        }

        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType, bool isObsoleteBallastRequired)
        {
            return GetFilteredBallastList(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, FilterVoltageTypes, isObsoleteBallastRequired);
        }

        public static bool GetValuesForBallast(ModelInterfaceInfoPair modelInterfaceInfoPair, LoadType loadType, ref int lampWattage, ref int numberOfLamps, ref DimmingRangeType dimmingRangeType, ref LampType lampType)
        {
            // A throwaway ballast factor is passed, so only the lamp settings reach the caller.
            float ballastFactor = DefaultBallastFactorValue;
            return GetValuesForBallast(modelInterfaceInfoPair, loadType, ref lampWattage, ref numberOfLamps, ref dimmingRangeType, ref lampType, ref ballastFactor);
        }

        public static bool IsDimmingRangeSupported(LoadType loadType, uint ballastInfoId, DimmingRangeType dimmingRange)
        {
            // True when at least one filter row pairs this load type and ballast with exactly this
            // dimming range; wattage and lamp count are not considered.
            return BallastFilterDataTable.Select($"{loadTypeColumnName} = {(int)loadType} AND {ballastInfoIDColumnName} = {ballastInfoId} AND {dimmingRangeTypeColumnName} = {(int)dimmingRange}").Length != 0;
        }

        internal static bool IsLampWattageSupported(LoadType loadType, uint ballastInfoId, int lampWattage)
        {
            // Zero lamp count, dimming range and lamp type drop those terms, so this asks only
            // whether the wattage falls in some row's range for this ballast and load type. For
            // example, wattage 25 against a row with MinLampWattage 17 and LampWattage 32 matches.
            return BallastFilterDataTable.Select(CreateSelectExpression(loadType, lampWattage, 0, 0, 0, ballastInfoId)).Any();
        }

        public static bool GetValuesForBallast(ModelInterfaceInfoPair modelInterfaceInfoPair, LoadType loadType, ref int lampWattage, ref int numberOfLamps, ref DimmingRangeType dimmingRangeType, ref LampType lampType, ref float ballastFactor)
        {
            // An id of 0 stands for a missing model or interface, and a 0 model id is then handled
            // as the unspecified case in the overload below.
            uint modelInfoId = 0;
            if (modelInterfaceInfoPair.ModelInfo != null)
                modelInfoId = modelInterfaceInfoPair.ModelInfo.Id;

            uint interfaceModelInfoId = 0;
            if (modelInterfaceInfoPair.InterfaceModelInfo != null)
                interfaceModelInfoId = modelInterfaceInfoPair.InterfaceModelInfo.Id;

            return GetValuesForBallast(modelInfoId, interfaceModelInfoId, loadType, ref lampWattage, ref numberOfLamps, ref dimmingRangeType, ref lampType, ref ballastFactor);

        }

        public static bool GetValuesForBallast(uint ballastModelInfoId, uint ballastInterfaceModelInfoId, LoadType loadType, ref int lampWattage, ref int numberOfLamps, ref DimmingRangeType dimmingRangeType, ref LampType lampType)
        {
            float ballastFactor = DefaultBallastFactorValue;
            return GetValuesForBallast(ballastModelInfoId, ballastInterfaceModelInfoId, loadType, ref lampWattage, ref numberOfLamps, ref dimmingRangeType, ref lampType, ref ballastFactor);
        }

        public static bool GetValuesForBallast(uint ballastModelInfoId, uint ballastInterfaceModelInfoId, LoadType loadType, ref int lampWattage, ref int numberOfLamps, ref DimmingRangeType dimmingRangeType, ref LampType lampType, ref float ballastFactor)
        {
            // With no ballast model, nothing is filled in; the result only says whether the load
            // type has a default ballast.
            if (ballastModelInfoId == 0)
            {
                if (GetDefaultBallastForLoadType(loadType) != null)
                    return true;
                else
                    return false;
            }

            BallastInfo ballastInfo = ModelInfoController.GetController().GetModelInfo(ballastModelInfoId).BallastInfo;
            // A model that carries no ballast info returns false.
            if (ballastInfo == null)
                return false;
            // Matching uses the ballast's own load type and id, and each nonzero argument narrows
            // the rows, so values supplied by the caller must agree with some row for the call to
            // succeed.
            string selectExpression = CreateSelectExpression(ballastInfo.LoadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, ballastInfo.Id);
            DataRow[] rows = BallastFilterDataTable.Select(selectExpression);
            // With no matching row, the call succeeds only for the unspecified ballast that is
            // also the current default for its load type. Then only the factor is reset to 1.0,
            // and the lamp values are left as passed.
            if (rows.Length == 0)
            {
                var defaultBallast = GetDefaultBallastForLoadType(ballastInfo.LoadType);
                if (defaultBallast != null && defaultBallast.ModelInfo.Id == ballastModelInfoId && ballastInfo.IsUnspecifiedBallast)
                {
                    ballastFactor = DefaultBallastFactorValue;
                    return true;
                }
                else
                    return false;
            }

            if (loadType == 0)
            {
                if (ballastInterfaceModelInfoId != 0)
                {
                    foreach (var interfaceInfo in ballastInfo.BallastInterfaceInfoList)
                    {
                        if (interfaceInfo.InterfaceModelInfo.Id == ballastInterfaceModelInfoId)
                        {
                            loadType = interfaceInfo.LoadType;
                            break;
                        }
                    }
                }
                else
                    loadType = (LoadType)rows[0][loadTypeColumnName];
            }

            // Each zero argument is filled from the first matching row, and nonzero values are
            // kept. For example, lampWattage 0 and numberOfLamps 0, with a first row holding
            // LampWattage 32 and NumberOfLamps 2, come back as 32 and 2.
            if (lampWattage == 0)
                lampWattage = (Int32)rows[0][maxLampWattageColumnName];

            if (numberOfLamps == 0)
                numberOfLamps = (Int32)rows[0][numberOfLampsColumnName];

            if (dimmingRangeType == 0)
                dimmingRangeType = (DimmingRangeType)rows[0][dimmingRangeTypeColumnName];

            if (lampType == 0)
                lampType = (LampType)rows[0][lampTypeColumnName];

            // The factor is always overwritten from the first row, even when every lamp value was
            // supplied.
            ballastFactor = (float)rows[0][ballastFactorColumnName];

            return true;
        }

        public static bool IsLoadTypeFluorescent(LoadType loadType)
        {
            // Fluorescent here means having at least one active default ballast in the catalogue.
            return DefaultBallastModelAndInterfaceForLoadTypeDictionary.ContainsKey(loadType);
        }

        public static int GetMinFixtureWattage(uint ballastModelInfoId, ref int lampWattage, ref int numberOfLamps, ref DimmingRangeType dimmingRangeType, ref LampType lampType)
        {
            // Returns the MinLampWattage of the first row matching the ballast and the given lamp
            // settings, or 0 when no row matches; the ref arguments are read but never changed.
            int minFixtureWattage = 0;
            BallastInfo ballastInfo = ModelInfoController.GetController().GetModelInfo(ballastModelInfoId).BallastInfo;
            string selectExpression = CreateSelectExpression(ballastInfo.LoadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, ballastInfo.Id);
            DataRow[] rows = BallastFilterDataTable.Select(selectExpression);
            if (rows.Length != 0)
                minFixtureWattage = (int)rows[0][minLampWattageColumnName];
            return minFixtureWattage;
        }

        static bool IsModelMeetsCerificatesRequirements(ModelInfo modelInfo, ReadOnlyCollection<CertificateInfo> requiredCertificateInfos, bool isDemoProject)
        {
            // Demo projects and a null list skip the check, and an empty list passes. Fails as
            // soon as one required certificate appears among the model's unavailable certificates.
            if (!isDemoProject && requiredCertificateInfos != null)
            {
                foreach (var certificateInfo in requiredCertificateInfos)
                {
                    if (modelInfo.UnavailableCertificateInfos.Contains(certificateInfo))
                        return false;
                }
            }
            return true;
        }

        private static string CreateSelectExpression(int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType)
        {
            // Variant with no load type and no ballast id, both treated as wildcards.
            return CreateSelectExpression((LoadType)0, lampWattage, numberOfLamps, dimmingRangeType, lampType, 0);
        }

        private static string CreateSelectExpression(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType)
        {
            return CreateSelectExpression(loadType, lampWattage, numberOfLamps, dimmingRangeType, lampType, 0);
        }

        private static string CreateSelectExpression(LoadType loadType, int lampWattage, int numberOfLamps, DimmingRangeType dimmingRangeType, LampType lampType, uint ballastInfoId)
        {
            // A zero argument contributes no term, so all zeros give an empty expression, which
            // DataTable.Select treats as no filter and so returns every row. For example, load
            // type 5, wattage 25, two lamps and ballast id 40 give LoadTypeID = 5 AND
            // MinLampWattage <= 25 AND LampWattage >= 25 AND NumberOfLamps = 2 AND BallastInfoID =
            // 40.
            StringBuilder selectExpression = new StringBuilder();

            if (loadType != 0)
                AddSelectExpressionPart(selectExpression, loadTypeColumnName, (int)loadType);

            if (lampWattage != 0)
            {
                // Wattage is a range test: the row's minimum must not exceed the value and its
                // maximum must not fall below it.
                AddSelectExpressionPart(selectExpression, minLampWattageColumnName, lampWattage, "<=");
                AddSelectExpressionPart(selectExpression, maxLampWattageColumnName, lampWattage, ">=");
            }

            if (numberOfLamps != 0)
                AddSelectExpressionPart(selectExpression, numberOfLampsColumnName, numberOfLamps);

            if (dimmingRangeType != 0)
                AddSelectExpressionPart(selectExpression, dimmingRangeTypeColumnName, (int)dimmingRangeType);

            if (lampType != 0)
                AddSelectExpressionPart(selectExpression, lampTypeColumnName, (int)lampType);

            // The id is written into the filter text as a signed int.
            if (ballastInfoId != 0)
                AddSelectExpressionPart(selectExpression, ballastInfoIDColumnName, (int)ballastInfoId);

            return selectExpression.ToString();
        }

        private static void AddSelectExpressionPart(StringBuilder stringBuilder, string columnName, int columnValue)
        {
            // Equality shorthand.
            AddSelectExpressionPart(stringBuilder, columnName, columnValue, null);
        }

        private static void AddSelectExpressionPart(StringBuilder stringBuilder, string columnName, int columnValue, string operation)
        {
            // Terms after the first are joined with AND, so each expression needs its own empty
            // builder.
            if (stringBuilder.Length > 0)
                stringBuilder.Append(" AND ");

            // No operator means equality, and the values are plain integers, so no quoting is
            // needed.
            if (String.IsNullOrEmpty(operation))
                stringBuilder.AppendFormat("{0} = {1}", columnName, columnValue);
            else
                stringBuilder.AppendFormat("{0} {1} {2}", columnName, operation, columnValue);
        }
    }
}
