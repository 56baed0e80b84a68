/*
 * Ranks rows of a panel-model table against a requested set of panel attributes, turns the winning
 * row into a PowerPanelModelSolution, and builds the option lists the design tool offers for a
 * model info id and panel type. The rows come from stored procedures that take the project's most
 * common and alternate voltages and amperages, so most answers change when the project changes.
 * GetPowerPanelInfo is the shared row source. GetPowerPanelModelSolution narrows the rows by the
 * property that changed, GetBestPossibleModel picks among them by distance, and
 * CreatePowerPanelModelSolution with UpdatePanelDependentProperties builds the result. One shared
 * instance holds the per-id row tables, the cached default rows and the SupportsOnlyCCPPanel flag,
 * while two static dictionaries memoize TVM limits.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects 
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private. The row table cache, the
    /// contained model list, the default rows and SupportsOnlyCCPPanel are instance fields, so the
    /// fresh instance created after Dispose starts with all of them empty. The two TVM dictionaries
    /// at the end of the class are static and survive Dispose.
    /// </summary>
    public class PowerPanelCalculator
    {
        ///Stores the list of models with all the properties as DataRow
        private Dictionary<uint, DataTable> powerPanelInfoDataTable = new Dictionary<uint, DataTable>();
        /// <summary>
        /// Created on first read of Instance and set back to null by Dispose.
        /// </summary>
        private static PowerPanelCalculator instance;
        /// <summary>
        /// Null until ContainedModelInfoList is first read. The outer key is the contained model
        /// list id, and the inner key is the sort order within that list.
        /// </summary>
        private Dictionary<int, Dictionary<int, ModelInfo>> containedModelInfoList;
        /// <summary>
        /// Row chosen by GetDefaultPowerPanelModel for CC60 enclosures whose platform type is not
        /// 8192. It is reused only while ReCalculationRequiredForDefaultLPModel is false and
        /// IsDefaultModelAvailable still accepts it for the current project voltages.
        /// </summary>
        private DataRow defaultDataRowForLP;

        // True when the default load raider model has to be read from the DB again
        public bool ReCalculationRequiredForDefaultLPModel = true;
        /// <summary>
        /// Counterpart of defaultDataRowForLP for CC60 enclosures whose platform type equals 8192.
        /// It is guarded by ReCalculationRequiredForDefaultLPWithInterfaceModel in the same way.
        /// </summary>
        private DataRow defaultDataRowForLPWithInterface;

        // True when the default load raider with interface model has to be read from the DB again
        public bool ReCalculationRequiredForDefaultLPWithInterfaceModel = true;

        #region Private Constants
        /// <summary>
        /// Number of outputs controlled by one TVM
        /// </summary>
        const uint numberofLoadControlledByTVM = 2;
        /// <summary>
        /// Maximum TVMs on device considering 2 outputs are controlled by 1 TVM
        /// </summary>
        const uint maximumTVMsOnDevice = 2;
        /// <summary>
        /// Links for panel when one circuit link per panel is selected
        /// </summary>
        const int oneCircuitLink = 1;
        /// <summary>
        /// Links for panel when two circuit link per panel is selected
        /// </summary>
        const int twoCircuitLink = 2;
        /// <summary>
        /// Constant that represents 24 loads
        /// </summary>
        const int TwentyFourLoads = 24;
        /// <summary>
        /// Constant that represents 48 loads
        /// </summary>
        const int FourtyEightLoads = 48;
        /// <summary>
        /// Constant that represents 72 loads
        /// </summary>
        const int SeventyTwoLoads = 72;
        /// <summary>
        /// Constant that represents 144 loads
        /// </summary>
        const int OneFourtyFour = 144;
        // Column name for PowerPanelInfoId of power panels in the PowerPanelModelInfo DB
        private const string powerPanelInfoIdColumnName = "POWERPANELMODELID";
        // Column name for Model Number of power panels in the PowerPanelModelInfo DB
        private const string modelNumberColumnName = "ModelNumber";
        // Column name for BreakerSize of power panels in the PowerPanelModelInfo DB
        private const string breakerSizeColumnName = "BreakerSize";
        // Column name for PanelSize of  power panels in the PowerPanelModelInfo DB
        private const string panelSizeColumnName = "PanelSize";
        // Column name for MaximumLoadsSupported of  power panels in the PowerPanelModelInfo DB
        private const string maximumLoadsSupportedColumnName = "MaximumLoadsSupported";
        // Column name for MaximumLinks of  power panels in the PowerPanelModelInfo DB          
        private const string maximumLinksColumnName = "MaximumLinks";
        // Column name for SupportsCircuitBreaker of  power panels in the PowerPanelModelInfo DB         
        private const string supportsCircuitBreakerColumnName = "SupportsCircuitBreaker";
        // Column name for SupportNemaRating of power panels in the PowerPanelModelInfo DB.
        private const string supportNemaRatingColumnName = "SupportsNemaRating";
        // Column name for PowerPanelFeedType of  power panels in the PowerPanelModelInfo DB 
        private const string powerPanelFeedTypeColumnName = "FeedType";
        // Column name for PowerPanelFeed of  power panels in the PowerPanelModelInfo DB
        private const string powerPanelFeedColumnName = "PanelFeed";
        // Column name for CustomBreakerSize of  power panels in the PowerPanelModelInfo DB          
        private const string customBreakerSizeColumnName = "CustomBreakerSize";    
        // Column name for SCCR of power panels in the PowerPanelModelInfo DB
        private const string sccrColumnName = "SCCR";  
        // Column name for InputFeed of  power panels in the PowerPanelModelInfo DB
        private const string inputFeedColumnName = "InputFeed";
        // Column name for List of Voltage supported of  power panels in the PowerPanelModelInfo DB
        private const string voltageListSupportedColumnName = "VOLTAGELISTSUPPORTED";   
        // Column name for PanelType of  power panels in the PowerPanelModelInfo DB
        private const string panelTypeColumnName = "PANELTYPE";
        // Column name for XPModuleCount of  power panels in the PowerPanelModelInfo DB
        private const string XPModuleCountColumnName = "XPMODULECOUNT";
        // Column name for DImming module count of  power panels in the PowerPanelModelInfo DB
        private const string dimmingModuleCountColumnName = "DIMMINGMODULECOUNT";
        // Column name for Adaptive module count of  power panels in the PowerPanelModelInfo DB
        private const string adaptiveModuleCountColumnName = "ADAPTIVEMODULECOUNT";
        // Column name for ELV module count of  power panels in the PowerPanelModelInfo DB
        private const string ELVModuleCountColumnName = "ELVMODULECOUNT";
        // Column name for motor count of  power panels in the PowerPanelModelInfo DB
        private const string motorModuleCountColumnName = "MOTORMODULECOUNT";
        // Column name for Fan module count of  power panels in the PowerPanelModelInfo DB
        private const string fanSpeedModuleCountColumnName = "FANSPEEDMODULECOUNT";
        // Column name for TVM module count of  power panels in the PowerPanelModelInfo DB
        private const string TVMModuleCountColumnName = "TVMMODULECOUNT";
        // Column name for List of power panels
        private const string containedModelListIdColumnName = "CONTAINEDMODELLISTID";
        // Column name for List of power panels
        private const string ModelNumberStringIdColumnName = "ModelNumberStringId";

        // Column name for List of power panels
        private const string ModelNumberStringKeyColumnName = "ModelNumberStringKey";

        // Column name for List of power panels
        private const string ModelNumberVisualIdColumnName = "ModelNumberVisualId";
        /// <summary>
        /// GetPowerPanelInfo filters on the literal text "IsObsolete &lt; 1" rather than on this
        /// constant, so renaming the column means changing both places.
        /// </summary>
        private const string IsObsoleteColumnName = "IsObsolete";
        #endregion Private Constants

        /// <summary>
        /// Private so that all callers share the caches through Instance.
        /// </summary>
        private PowerPanelCalculator()
        {
        }

        #region Public Methods
        /// <summary>
        /// Lock object for the lazy creation in Instance. It is static because it must exist before
        /// any instance does.
        /// </summary>
        private static object syncObject = new object();
        /// <summary>
        /// Defines a singleton instance of power panel calculator method
        /// </summary>
        /// <returns>PowerPanelCalculator instance</returns>
        public static PowerPanelCalculator Instance
        {
            // Double-checked creation: the unlocked null test keeps reads fast once the instance
            // exists, and the second test inside the lock stops two threads that both saw null
            // from each creating an instance.
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        // Repeated inside the lock because another thread may have created the
                        // instance between the first test and taking the lock.
                        if (instance == null)
                        {
                            instance = new PowerPanelCalculator();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Defines a property that represents whether panel supports only CCP or not
        /// </summary>
        public bool SupportsOnlyCCPPanel { get; private set; }

        /// <summary>
        /// Defines a property which gives list of models contained in Gang Type power panel
        /// </summary>
        /// <returns>List of Models</returns>
        public Dictionary<int, Dictionary<int, ModelInfo>> ContainedModelInfoList
        {
            // Loads every contained-model row once and then returns the same dictionary on every
            // later read. Feature flags are therefore evaluated only at that first read, and a
            // flag that changes later has no effect until Dispose and a fresh instance.
            get
            {
                if (containedModelInfoList == null)
                {
                    containedModelInfoList = new Dictionary<int, Dictionary<int, ModelInfo>>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_PANELCONTAINEDMODELLISTALL", true))
                    {
                        // Each row pairs a list id and a sort order with the model info id of one
                        // model contained in that list.
                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            int containedModelListID = dataReader.GetNotNullInt32(containedModelListIdColumnName);
                            uint containedModelInfoId = dataReader.GetNotNullUInt32("CONTAINEDMODELINFOID");
                            int sortOrder = dataReader.GetNotNullInt32("SORTORDER");
                            // Gets the feature flag tied to the contained model. NotDefined means no
                            // flag applies, so the model is always kept.
                            FeatureFlagServiceProvider.FeatureFlagType featureFlagType = ProductInfo.Instance.GetModelInfoFeatureFlagType(dataReader.GetNotNullUInt32("CONTAINEDMODELINFOID"));
                            
                            if (featureFlagType != FeatureFlagServiceProvider.FeatureFlagType.NotDefined)
                            {
                                // Models whose flag is switched off are skipped. Their sort order
                                // slot is then missing from the inner dictionary, leaving gaps
                                // rather than renumbering.
                                if (!FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(featureFlagType))
                                {
                                    continue;
                                }
                            }

                            // The inner dictionary for a list is created the first time one of its
                            // rows is seen, so a list with no enabled models never gets a key.
                            if (!containedModelInfoList.ContainsKey(containedModelListID))
                            {
                                containedModelInfoList.Add(containedModelListID, new Dictionary<int, ModelInfo>());
                            }
                            // Dictionary.Add throws if the same list contains two rows with the
                            // same SORTORDER, so sort orders must be unique within a list.
                            containedModelInfoList[containedModelListID].Add(sortOrder, ModelInfoController.GetController().GetModelInfo(containedModelInfoId));
                        }
                    }
                }
                return containedModelInfoList;
            }
        }

        // Identifies if Project Location is Canada based or the project is in demo mode for all voltages
        private bool IsProjectCreatedForCanadaLocation
        {
            // True when the project's country id equals 3, or when a demo project is set to all
            // voltages. When this is false, callers drop every NEMA-rated row, so the value
            // decides whether NEMA-rated models can ever be offered.
            get
            {
                // Country Id of Canada
                return (Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id == 3 || IsAllVoltagesSetForDemoMode);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Analyzes the possible models and returns the best possible one
        /// </summary>
        /// <param name="filteredModels">IQueryable for models</param>
        /// <param name="powerPanelModelSolution">solution representing this calculator</param>
        /// <returns>Selected powerpanel model</returns>
        private DataRow GetBestPossibleModel(IEnumerable<DataRow> filteredModels, PowerPanelModelSolution powerPanelModelSolution)
        {
            // Stays at -1 only if no row is scored. min starts at the largest double so that the
            // first scored row always becomes the current best.
            int modelWithMinimumDistance = -1;
            double min = double.MaxValue;
            // For TVM case - If we have combination of XP module count and Smart module count which is supported for min 1 TVM in model list than give preference for that resulted 
            // in minimum distance otherwise continue as before.
            if (powerPanelModelSolution.PanelType == PanelType.SATALink || powerPanelModelSolution.ModelInfoId == 3034 || powerPanelModelSolution.ModelInfoId == 2611)
            {
                // TVM preference for SATALink panels and model info ids 3034 and 2611. The target
                // is the requested TVM count capped at the largest count any candidate offers. For
                // example, candidates with 0, 1 and 2 TVMs and a request for 4 give a target of 2,
                // and a request for 1 gives 1. Max throws on an empty sequence, so this path needs
                // at least one candidate row.
                int maxAvailableTVMCount = filteredModels.Max(model => model.Field<int>(TVMModuleCountColumnName));
                int tvmModuleCount = maxAvailableTVMCount < powerPanelModelSolution.TVMModuleCount ? maxAvailableTVMCount : powerPanelModelSolution.TVMModuleCount;
                // Restricts the candidates to the target count only when some row has it exactly,
                // so a target such as 1 with candidates of only 0 and 2 keeps all rows.
                if (filteredModels.Any(model => model.Field<int>(TVMModuleCountColumnName) == tvmModuleCount))
                {
                    filteredModels = filteredModels.Where(model => model.Field<int>(TVMModuleCountColumnName) == tvmModuleCount); ;
                }
            }

            //We have considered some panels against which we use RPM requirement to filter out the models accordingly, however if there are no models available with a combination of RPM(Someone did not enter it correctly) We search panel with other parameters and get the same. 
            if (powerPanelModelSolution.IsLPPanel)
            {
                // For lighting-processor panels, rows matching all six module counts exactly are
                // preferred. When none match, the wider set is kept so that a model is still
                // chosen.
                IEnumerable<DataRow> filteredModelsBasedOnRPMCount = GetFilteredModelsBasedOnRPMCount(filteredModels, powerPanelModelSolution);
                if (filteredModelsBasedOnRPMCount.Count() > 0)
                {
                    filteredModels = filteredModelsBasedOnRPMCount;
                }
            }
            // Filter the Power panel to get the model with the least distance from the supplied parameters to the possible parameters
            filteredModels.ToList().ForEach(model =>
            {
                // Starts from the first voltage of the row's supported list. The checks below
                // replace it with the requested, most common or alternate voltage, in that order,
                // when the row supports one of them.
                int voltageList = Convert.ToInt32(ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)][0]);
                bool isCEDevice = this.IsAnyCEVoltageInSupportedVoltages(model.Field<int>(voltageListSupportedColumnName));
                // The feed type column is read as nullable and unwrapped, so a row with a null
                // FeedType throws InvalidOperationException here.
                int powerPanelFeedTypeDifference = (powerPanelModelSolution.PowerPanelFeedType).GetMaximumDifference((PowerPanelFeedType)model.Field<int?>(powerPanelFeedTypeColumnName)!.Value);
                // Signed difference of the feed priorities. Squaring it below makes its sign
                // irrelevant.
                int powerpanelFeedPriorityDifference = ((PowerPanelFeed)model.Field<int>(powerPanelFeedColumnName)).GetPriority() - powerPanelModelSolution.PowerPanelFeed.GetPriority();

                #region Voltage Check
                // When the row supports the requested voltage, voltageList becomes equal to it and
                // the voltage term of the distance drops to zero. A row supporting only the
                // project's voltages is instead scored by how far that voltage is from the
                // request.
                if (ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Contains((VoltageTypes)powerPanelModelSolution.SupportedVoltage))
                {
                    voltageList = powerPanelModelSolution.SupportedVoltage;
                }
                else if (ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Contains(Project.Fetch().MostCommonVoltage))
                {
                    voltageList = (int)Project.Fetch().MostCommonVoltage;
                }
                else if (ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Contains(Project.Fetch().AlternateVoltage))
                {
                    voltageList = (int)Project.Fetch().AlternateVoltage;
                }
                #endregion

                // Euclidean distance over seventeen terms: panel size, links, feed priority, feed
                // type, custom breaker size, the six module counts, panel type, circuit breaker
                // flag, maximum loads, NEMA flag, voltage and CE match. Every term weighs the same
                // except the custom breaker size, which is divided by 20 so that a 20 A gap counts
                // as 1. For example, a row differing only by 40 A of custom breaker size and by 1
                // link scores sqrt(2² + 1²) ≈ 2.24. TVM count and breaker size are not terms.
                double distanceFromTheSupplied = Math.Sqrt
                    (
                        Math.Pow(model.Field<int>(panelSizeColumnName) - (int)powerPanelModelSolution.PanelSize, 2) +
                        Math.Pow(model.Field<int>(maximumLinksColumnName) - powerPanelModelSolution.TotalLinksSupported, 2) +
                        Math.Pow(powerpanelFeedPriorityDifference, 2) +
                        Math.Pow(powerPanelFeedTypeDifference, 2) +
                        Math.Pow((model.Field<int>(customBreakerSizeColumnName) / 20.0) - (powerPanelModelSolution.CustomBreakerSize / 20.0), 2) +
                        Math.Pow(model.Field<int>(XPModuleCountColumnName) - powerPanelModelSolution.XPModuleCount, 2) +
                        Math.Pow(model.Field<int>(dimmingModuleCountColumnName) - powerPanelModelSolution.DimmingModuleCount, 2) +
                        Math.Pow(model.Field<int>(adaptiveModuleCountColumnName) - powerPanelModelSolution.AdaptiveModuleCount, 2) +
                        Math.Pow(model.Field<int>(ELVModuleCountColumnName) - powerPanelModelSolution.ELVModuleCount, 2) +
                        Math.Pow(model.Field<int>(motorModuleCountColumnName) - powerPanelModelSolution.MotorModuleCount, 2) +
                        Math.Pow(model.Field<int>(fanSpeedModuleCountColumnName) - powerPanelModelSolution.FanSpeedModuleCount, 2) +
                        Math.Pow(model.Field<int>(panelTypeColumnName) - (int)powerPanelModelSolution.PanelType, 2) +
                        Math.Pow(model.Field<int>(supportsCircuitBreakerColumnName) - Convert.ToInt32(powerPanelModelSolution.HasCircuitBreaker), 2) +
                        Math.Pow(model.Field<int>(maximumLoadsSupportedColumnName) - powerPanelModelSolution.MaximumLoadsSupported, 2) +
                        Math.Pow(model.Field<int>(supportNemaRatingColumnName) - Convert.ToInt32(powerPanelModelSolution.IsNemaRated), 2) +
                        Math.Pow(voltageList - powerPanelModelSolution.SupportedVoltage, 2) +
                        Math.Pow(isCEDevice == powerPanelModelSolution.IsCEDevice ? 0 : 1, 2)
                    );

                // Strict less-than, so when two rows score the same distance the one enumerated
                // first wins.
                if (distanceFromTheSupplied < min)
                {
                    min = distanceFromTheSupplied;
                    modelWithMinimumDistance = model.Field<int>(powerPanelInfoIdColumnName);
                }
            });
            // Looks the winner up again by POWERPANELMODELID in the same sequence. If the sequence
            // is empty, modelWithMinimumDistance stays -1 and First throws.
            return filteredModels.First(row => row.Field<int>(powerPanelInfoIdColumnName) == modelWithMinimumDistance);
        }

        /// <summary>
        /// Gives list of model numbers of the power panels supporting the supplied voltages
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <param name="supportedVoltages">Voltage and breaker size pairs</param>
        /// <returns>Unique sorted list of model numbers</returns>
        public ReadOnlyCollection<string> GetAvailableModelNumbers(uint modelInfoId, PanelType modularPanelType, List<VoltageBreakerSizePair> supportedVoltages)
        {
            // Uses every row for the model and panel type; PowerPanelProperty.Unknown with a null
            // value applies no property filter in the query.
            IEnumerable<DataRow> panelInfoCollection = null;
            List<string> modelNumbers = new List<string>();
            panelInfoCollection = this.GetPowerPanelInfo(modelInfoId, modularPanelType, PowerPanelProperty.Unknown, null);

            // Projects outside the country checked by IsProjectCreatedForCanadaLocation never see
            // NEMA-rated model numbers.
            if (!this.IsProjectCreatedForCanadaLocation)
            {               
                panelInfoCollection = panelInfoCollection.Where(model => model.Field<int>(PowerPanelCalculator.supportNemaRatingColumnName) == 0);
            }
            supportedVoltages.ForEach(supportedVoltage =>
            {
                // For each voltage and breaker pair, keeps rows whose voltage list contains the
                // voltage and whose breaker size equals the pair's amperage. A pair whose breaker
                // size is Unknown matches any breaker size.
                modelNumbers.AddRange(panelInfoCollection.Where(panelModel =>
                    ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(voltageListSupportedColumnName)].Contains(supportedVoltage.Voltage) &&
                    (panelModel.Field<int>(breakerSizeColumnName) == supportedVoltage.BreakerSize.GetValue() || supportedVoltage.BreakerSize == BreakerSizeTypes.Unknown)).Select(panelModel => panelModel.Field<string>(modelNumberColumnName)));
            });
            // A model number matched by several pairs appears once, and the list is sorted with
            // the default string comparer.
            return (from modelNumber in (modelNumbers.Distinct())
                    orderby modelNumber
                    select modelNumber).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gives list of Panel Sizes which are supported by Power Panel
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>Unique list of Panel Sizes</returns>
        public ReadOnlyCollection<PowerPanelSize> GetAvailablePanelSize(uint modelInfoId, PanelType modularPanelType)
        {
            // The database returns one PanelSize value per matching row, which is cast to the
            // enum. Duplicates are removed but the values are left in database order, not sorted.
            List<PowerPanelSize> panelSizes = new List<PowerPanelSize>();
            panelSizes.AddRange(this.GetAvailableParametersForPowerPanels(modelInfoId, modularPanelType, PowerPanelProperty.PanelSize).Select(value => (PowerPanelSize)value));
            return panelSizes.Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Gives list of Loads which are supported by Power Panel
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>Unique list of Loads</returns>
        public ReadOnlyCollection<int> GetSupportedNumberOfLoadsList(uint modelInfoId, PanelType modularPanelType)
        {            
            // Same query with the MaximumLoadsSupported property. Unlike the panel sizes, the
            // values here are sorted ascending after duplicates are removed.
            List<int> loads = new List<int>();
            loads.AddRange(this.GetAvailableParametersForPowerPanels(modelInfoId, modularPanelType, PowerPanelProperty.MaximumLoadsSupported));
            return (from supportedLoads in (loads.Distinct())
                    orderby supportedLoads
                    select supportedLoads).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gives list of Links which are supported by Power Panel
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>Unique list of Links</returns>
        public ReadOnlyCollection<int> GetNumberOfLinksSupportedByModels(uint modelInfoId, PanelType modularPanelType)
        {
            List<int> totalLinks = new List<int>();
            // Secondary transformer enclosures skip the database and always offer exactly one and
            // two links. Every other enclosure gets the distinct MaximumLinks values from the
            // query, sorted.
            if (ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo is not null
                && ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo.EnclosureType == EnclosureType.SecondaryTransformer)
            {
                totalLinks.Add(oneCircuitLink);
                totalLinks.Add(twoCircuitLink);
            }
            else
            {
                totalLinks.AddRange(this.GetAvailableParametersForPowerPanels(modelInfoId, modularPanelType, PowerPanelProperty.TotalLinksSupported));
            }
            return (from links in (totalLinks.Distinct())
                    orderby links
                    select links).ToList().AsReadOnly();
        }

        /// <summary>
        /// Determines whether CircuitBreaker is Supported By Existing Models
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>True if circuit breaker is supported by models. False otherwise</returns>
        public bool IsCircuitBreakerSupported(uint modelInfoId, PanelType modularPanelType)
        {
            // Only rows with a TVM module count of 0 are considered, so a circuit breaker offered
            // only on models with TVMs does not count.
            IEnumerable<DataRow> powerPanelDataRows = this.GetPowerPanelInfo(modelInfoId, modularPanelType, PowerPanelProperty.TVMModuleCount, 0);

            if (!this.IsProjectCreatedForCanadaLocation)
            {
                powerPanelDataRows = powerPanelDataRows.Where(model => model.Field<int>(supportNemaRatingColumnName) == 0);
            }

            List<int> supportsCircuitBreaker = new List<int>();
            // True as soon as any remaining row has SupportsCircuitBreaker equal to 1. No rows
            // gives false.
            supportsCircuitBreaker.AddRange(powerPanelDataRows.Select(panelModel => panelModel.Field<int>(PowerPanelCalculator.supportsCircuitBreakerColumnName)));
            return supportsCircuitBreaker.Contains(1);
        }
        #endregion

        #region Static Properties and Methods
        /// <summary>
        /// Gives the TVM count based on device position
        /// </summary>
        /// <param name="devicePosition">Device Postition</param>
        /// <param name="outputNumber">OutputNumber</param>
        /// <returns>Max Tvm Count</returns>
        public static uint GetTVMCountForPanel(uint devicePosition, ushort outputNumber)
        {
            int tvmCountForModelAndLinkCount = 0;
            // Positions are counted from 1, and every earlier position adds maximumTVMsOnDevice.
            // Position 0 is treated like position 1. For example, position 3 with output 5 gives
            // (3 - 1) × 2 + 3 = 7.
            uint devicePositions = devicePosition > 0 ? devicePosition - 1 : 0;
            // tvmCountForModelAndLinkCount is 0, so only the position term and the device term add
            // up.
            return (uint)tvmCountForModelAndLinkCount + (devicePositions * maximumTVMsOnDevice) + GetTVMCountForDevice(outputNumber);
        }

        /// <summary>
        /// Returns the TVM Count for a device
        /// </summary>
        /// <param name="outputNumber">Output Number</param>
        /// <returns>TVM Count</returns>
        public static uint GetTVMCountForDevice(ushort outputNumber)
        {
            uint tvmCount = 0;
            // Rounds outputNumber divided by numberofLoadControlledByTVM up. For example, output 4
            // gives 2, output 5 gives 5 / 2 = 2 plus 1 = 3, and output 0 gives 0.
            if ((outputNumber % 2) == 0)
            {
                tvmCount = Convert.ToUInt32(outputNumber / numberofLoadControlledByTVM);
            }
            else
            {
                tvmCount = Convert.ToUInt32(outputNumber / numberofLoadControlledByTVM) + 1;
            }

            return tvmCount;
        }

        /// <summary>
        /// Gets the Max TVM count based on the model solution
        /// </summary>
        /// <param name="powerPanelModelSolution">Power Panel ModelSolution</param>
        /// <returns>Max TVM Count</returns>
        public static uint GetMaxTVMCountForPanel(PowerPanelModelSolution powerPanelModelSolution)
        {
            uint maxTVMCount = 0;
            uint modelInfoId = powerPanelModelSolution.ModelInfoId;
            int xpModuleCount = powerPanelModelSolution.XPModuleCount;
            int dimmingModuleCount = powerPanelModelSolution.DimmingModuleCount;
            int motorModuleCount = powerPanelModelSolution.MotorModuleCount;
            // ELV, fan speed and adaptive modules are added into a single count because the stored
            // procedure takes them as one parameter. For example, 1 ELV, 2 fan speed and 0
            // adaptive give 3.
            int otherModuleCount = powerPanelModelSolution.ELVModuleCount + powerPanelModelSolution.FanSpeedModuleCount + powerPanelModelSolution.AdaptiveModuleCount;
            int maxLoadsSupported = powerPanelModelSolution.MaximumLoadsSupported;

            // Memoized per process. For CC60 enclosures the key is the four module counts only,
            // and for every other enclosure it is model info id plus maximum loads. The first
            // value computed for a key is returned for every later call with that key, whatever
            // the other inputs are. Dispose does not clear these dictionaries.
            if (ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo is not null &&
                ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.CC60)
            {
                // On a miss the database is queried once and the result stored, so the lookup on
                // the next line always finds the key.
                if (!maxTVMSolutionForCCP.ContainsKey(xpModuleCount, dimmingModuleCount, motorModuleCount, otherModuleCount))
                {
                    maxTVMSolutionForCCP.Add(xpModuleCount, dimmingModuleCount, motorModuleCount, otherModuleCount, GetMaxTVMCount(modelInfoId, maxLoadsSupported, xpModuleCount, dimmingModuleCount, motorModuleCount, otherModuleCount));
                }
                maxTVMCount = maxTVMSolutionForCCP[xpModuleCount, dimmingModuleCount, motorModuleCount, otherModuleCount];
            }
            else
            {
                if (!maxTVMSolutionForXPGP.ContainsKey((int)modelInfoId, maxLoadsSupported))
                {
                    maxTVMSolutionForXPGP.Add((int)modelInfoId, maxLoadsSupported, GetMaxTVMCount(modelInfoId, maxLoadsSupported, xpModuleCount, dimmingModuleCount, motorModuleCount, otherModuleCount));
                }
                maxTVMCount = maxTVMSolutionForXPGP[(int)modelInfoId, maxLoadsSupported];
            }

            return maxTVMCount;
        }

        /// <summary>
        /// Gets the Max TVM Count from the DB
        /// </summary>
        /// <param name="modelInfoId">ModelInfoId</param>
        /// <param name="maxLoadsSupported">Max Loads Supported by the panel</param>
        /// <param name="xpModuleCount">XP Module Count</param>
        /// <param name="dimmingModuleCount">Dimming Module Count</param>
        /// <param name="motorModuleCount">Motor Module Count</param>
        /// <param name="otherModuleCount">Other Module Count</param>
        /// <returns>Max TVM Count</returns>
        private static uint GetMaxTVMCount(uint modelInfoId, int maxLoadsSupported, int xpModuleCount, int dimmingModuleCount, int motorModuleCount, int otherModuleCount)
        {
            uint maxTVMCount = 0;
            // Passes the model and module counts to the stored procedure and reads MAXTVMCOUNT.
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_MAXTVMCOUNT_NEW", true))
            {
                provider.Add("@MODELINFOID", modelInfoId);
                provider.Add("@XPMODULECOUNT", xpModuleCount);
                provider.Add("@DimmingMODULECOUNT", dimmingModuleCount);
                provider.Add("@MOTORMODULECOUNT", motorModuleCount);
                provider.Add("@OTHERMODULECOUNT", otherModuleCount);
                provider.Add("@MAXIMUMLOADSSUPPORTED", maxLoadsSupported);
                IBelridorDataReader reader = provider.ExecuteReader();
                // If several rows come back, the last one read wins. No rows leaves the result at
                // 0.
                while (reader.Read())
                {
                    maxTVMCount = reader.GetNotNullUInt32("MAXTVMCOUNT");
                }
            }
            return maxTVMCount;
        }

        /// <summary>
        /// Gets the CircuitSelector Supported for Load for GP Panel
        /// </summary>
        /// <param name="circuitSelectors">List of circuitselectors</param>
        /// <param name="currentLoads">Current Loads</param>
        /// <returns>CircuitSelectors</returns>
        public static int GetCompatibleLoadWithCircuitSelectorsForGPPanel(int circuitSelectors, int currentLoads)
        {
            int compatibleLoads = 0;
            // Returns the nearest load count that the given number of circuit selectors can serve,
            // or 0 when currentLoads already fits. The ranges are 1 to 24 for 1 selector, 25 to 48
            // for 2, 49 to 72 for 3, and 73 upward for 6. For example, 2 selectors with 10 loads
            // give 25, with 60 loads give 48, and with 30 loads give 0. Any other selector count
            // gives 0.
            switch (circuitSelectors)
            {
                // One selector has no lower bound, so only counts above 24 are pulled down.
                case 1:
                    if (currentLoads > TwentyFourLoads)
                    {
                        compatibleLoads = TwentyFourLoads;
                    }
                    break;
                case 2:
                    if (currentLoads < 25)
                    {
                        compatibleLoads = 25;
                    }
                    else if (currentLoads > FourtyEightLoads)
                    {
                        compatibleLoads = FourtyEightLoads;
                    }
                    break;
                case 3:
                    if (currentLoads < 49)
                    {
                        compatibleLoads = 49;
                    }
                    else if (currentLoads > SeventyTwoLoads)
                    {
                        compatibleLoads = SeventyTwoLoads;
                    }
                    break;

                // Six selectors have no upper bound here, so only counts below 73 are pushed up.
                case 6:
                    if (currentLoads < 73)
                    {
                        compatibleLoads = 73;
                    }
                    break;
            }
            return compatibleLoads;
        }

        /// <summary>
        /// Gets the CircuitSelector required for loads for GP Panel
        /// </summary>
        /// <param name="loads">Required Loads</param>
        /// <returns>CircuitSelectors</returns>
        public static int GetCircuitSelectorRequiredForGPPanel(int loads)
        {
            int circuitSelectorRequired = 0;

            // Inverse of the ranges above. For example, 24 loads need 1 selector, 25 need 2, 72
            // need 3, and 100 need 6. More than 144 loads leaves the result at 0, and zero or
            // negative loads give 1.
            if (loads <= TwentyFourLoads)
            {
                circuitSelectorRequired = 1;
            }
            else if (loads > TwentyFourLoads && loads <= FourtyEightLoads)
            {
                circuitSelectorRequired = 2;
            }
            else if (loads > FourtyEightLoads && loads <= SeventyTwoLoads)
            {
                circuitSelectorRequired = 3;
            }
            else if (loads > SeventyTwoLoads && loads <= OneFourtyFour)
            {
                circuitSelectorRequired = 6;
            }
            return circuitSelectorRequired;
        }

        /// <summary>
        /// Disposes the one and only instance of class
        /// </summary>
        public void Dispose()
        {
            // Only drops the shared reference, so the next read of Instance builds a new object
            // with empty instance caches. Callers that still hold the old object keep using it,
            // and the static TVM dictionaries keep their entries.
            instance = null;
        }
        #endregion
        private List<int> GetAvailableParametersForPowerPanels(uint modelInfoId, PanelType modularPanelType, PowerPanelProperty property)
        {
            // Breaker size is always considered for model info ids 3034, 2611, 3027, 5262 and
            // 5260. For every other id it is considered only while SupportsOnlyCCPPanel is false.
            // That flag is set by the last GetDefaultPowerPanelModel call, so results here depend
            // on which default was computed before.
            int considerBreakerSize = 1;
            if (modelInfoId != 3034 && modelInfoId != 2611 && modelInfoId != 3027 &&
                modelInfoId != 5262 && modelInfoId != 5260)
            {
                considerBreakerSize = this.SupportsOnlyCCPPanel ? 0 : 1;
            }
            List<int> list = new List<int>();
            // The stored procedure returns one OUTPUTVALUE per matching row for the requested
            // property, filtered by the project's voltages and amperages, the panel type and the
            // NEMA rule. Callers remove the duplicates themselves.
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_AVAILABLEPOWERPANELDATA", true))
            {
                provider.Add("INPMODELINFOID", modelInfoId);
                provider.Add("INPMOSTCMNVOLTAGE", (int)(Project.Fetch().MostCommonVoltage));
                provider.Add("INPALTVOLTAGE", (int)(Project.Fetch().AlternateVoltage));
                provider.Add("INPMOSTCMNAMPERAGE", Project.Fetch().MostCommonAmperage.GetValue());
                provider.Add("INPALTAMPERAGE", Project.Fetch().AlternateAmperage.GetValue());
                provider.Add("INPPANELTYPE", (int)modularPanelType);
                provider.Add("INPPROPERTYTYPE", (int)property);
                // NEMA-rated rows are allowed only for projects that pass
                // IsProjectCreatedForCanadaLocation, matching the row filters applied in memory
                // elsewhere in this class.
                provider.Add("INPSUPPORTSNEMARATING", this.IsProjectCreatedForCanadaLocation ? 1 : 0);
                provider.Add("CONSIDERBREAKERSIZE", considerBreakerSize);
                // Set when the demo project is calculated for all voltages
                provider.Add("IsAllVoltageForDemoMode", (this.IsAllVoltagesSetForDemoMode ? 1 : 0));

                IBelridorDataReader dataReader = provider.ExecuteReader();
                while (dataReader.Read())
                {
                    list.Add(dataReader.GetNotNullInt32("OUTPUTVALUE"));
                }
            }
            return list;
        }

        /// <summary>
        /// Gets the Power Panel columns from DataRow
        /// </summary>
        /// <returns>Column Collection</returns>
        private DataRow[] GetPowerPanelInfo(uint modelInfoId, PanelType panelType, PowerPanelProperty propertyType, object propertyValue)
        {
            DataRow[] results = null;
            // A query that no property narrows searches a cached table with a DataTable filter
            // expression on PANELTYPE. For PanelType.Unknown every row is taken instead, because
            // no row carries that panel type. Rows served from the cache get the same IsObsolete
            // filter that is applied below.
            if (propertyType == PowerPanelProperty.Unknown && this.powerPanelInfoDataTable.ContainsKey(modelInfoId))
            {
                results = this.powerPanelInfoDataTable[modelInfoId].Select(panelTypeColumnName + " =" + ((int)panelType).ToString() + " AND IsObsolete < 1");
                if (panelType == PanelType.Unknown)
                {
                    results = this.powerPanelInfoDataTable[modelInfoId].Select("IsObsolete < 1");
                }
            }
            // A cache miss, or a cached table with no row for the panel type, falls through to a
            // database query. This also happens for every id that is never cached.
            if (results == null || results.Count() == 0)
            {
                // The columns and their types are declared before loading so that Field<int> and
                // Field<string> reads elsewhere get the expected CLR types whatever the provider
                // would infer. A column the procedure does not return stays null in every row.
                DataTable tempTable = new DataTable();
                tempTable.Columns.Add(PowerPanelCalculator.powerPanelInfoIdColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.modelNumberColumnName, typeof(string));
                tempTable.Columns.Add(PowerPanelCalculator.voltageListSupportedColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.breakerSizeColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.panelSizeColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.maximumLinksColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.powerPanelFeedTypeColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.powerPanelFeedColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.inputFeedColumnName, typeof(string));
                tempTable.Columns.Add(PowerPanelCalculator.customBreakerSizeColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.sccrColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.panelTypeColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.XPModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.dimmingModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.adaptiveModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.ELVModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.fanSpeedModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.motorModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.TVMModuleCountColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.containedModelListIdColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.maximumLoadsSupportedColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.supportsCircuitBreakerColumnName, typeof(int));                
                tempTable.Columns.Add(PowerPanelCalculator.supportNemaRatingColumnName, typeof(int));                                
                tempTable.Columns.Add(PowerPanelCalculator.ModelNumberStringIdColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.ModelNumberStringKeyColumnName, typeof(string));
                tempTable.Columns.Add(PowerPanelCalculator.ModelNumberVisualIdColumnName, typeof(int));
                tempTable.Columns.Add(PowerPanelCalculator.IsObsoleteColumnName, typeof(int));

                // The value is passed to the procedure as a string. Enums become their integer
                // value and booleans become 1 or 0, so for example PowerPanelFeedType.Breaker is
                // sent as its number rather than its name.
                if (propertyValue is Enum)
                {
                    propertyValue = (int)propertyValue;
                }
                else if (propertyValue is bool)
                {
                    propertyValue = (Boolean)propertyValue ? 1 : 0;
                }

                // PowerPanelProperty.Unknown with a null value asks for all rows of the model and
                // panel type, while any other property narrows the rows to those whose column
                // matches the value.
                using (IDBProvider provider = DataAccessManager.NewModelInfoDataSetProvider("SEL_NEWPOWERPANELINFO"))
                {
                    Dictionary<string, object> parameterValues = new Dictionary<string, object>();
                    parameterValues.Add("INPMODELINFOID", (int)modelInfoId);
                    parameterValues.Add("INPMOSTCMNVOLTAGE", (int)(Project.Fetch().MostCommonVoltage));
                    parameterValues.Add("INPALTVOLTAGE", (int)(Project.Fetch().AlternateVoltage));
                    parameterValues.Add("INPPANELTYPE", (int)panelType);
                    parameterValues.Add("INPPROPERTYTYPE", (int)propertyType);
                    parameterValues.Add("INPPROPERTYVALUE", Convert.ToString(propertyValue));

                    // Set when the demo project is calculated for all voltages
                    parameterValues.Add("IsAllVoltageForDemoMode", (this.IsAllVoltagesSetForDemoMode ? 1 : 0));

                    provider.LoadDataTable(tempTable, parameterValues);
                }

                // Only id 3027 and generic panels are cached, and only when no property narrows
                // the query. Their table is stored including obsolete rows, and a later such
                // query for the same id replaces the stored table.
                if ((modelInfoId == 3027 || PowerPanelModelSolution.IsGenericPanel(modelInfoId)) && propertyType == PowerPanelProperty.Unknown)
                {
                    this.powerPanelInfoDataTable[modelInfoId] = tempTable;
                }
                // Rows with IsObsolete of 1 or more are dropped from the returned set, though they
                // remain in the table.
                results = tempTable.Select("IsObsolete < 1");
            }
            return results;
        }

        private PowerPanelModelSolution CreatePowerPanelModelSolution(DataRow selectedModel, uint modelInfoID, VoltageTypes supportedVoltage)
        {
            // Copies every column of the chosen row onto a new solution. Nullable columns such as
            // SCCR, feed, feed type, custom breaker size and contained list id default to 0 when
            // null.
            PowerPanelModelSolution solution = new PowerPanelModelSolution();
            solution.PowerPanelInfoId = selectedModel.Field<int>(powerPanelInfoIdColumnName);
            solution.PanelSize = (PowerPanelSize)selectedModel.Field<int>(panelSizeColumnName);
            solution.TotalLinksSupported = selectedModel.Field<int>(maximumLinksColumnName);
            solution.ModelNumber = selectedModel.Field<string>(modelNumberColumnName);
            solution.BreakerSize = selectedModel.Field<int>(breakerSizeColumnName);
            solution.SCCR = selectedModel.Field<int?>(sccrColumnName).HasValue ? selectedModel.Field<int?>(sccrColumnName).Value : 0;
            solution.PowerPanelFeed = (PowerPanelFeed)(selectedModel.Field<int?>(powerPanelFeedColumnName).HasValue ? selectedModel.Field<int?>(powerPanelFeedColumnName)!.Value : 0);
            solution.PowerPanelFeedType = (PowerPanelFeedType)(selectedModel.Field<int?>(powerPanelFeedTypeColumnName).HasValue ? selectedModel.Field<int?>(powerPanelFeedTypeColumnName)!.Value : 0);
            solution.CustomBreakerSize = selectedModel.Field<int?>(customBreakerSizeColumnName).HasValue ? selectedModel.Field<int?>(customBreakerSizeColumnName)!.Value : 0;
            solution.InputFeed = selectedModel.Field<string>(inputFeedColumnName);
            solution.TVMModuleCount = selectedModel.Field<int>(TVMModuleCountColumnName);
            solution.ModelInfoId = modelInfoID;
            solution.XPModuleCount = selectedModel.Field<int>(XPModuleCountColumnName);
            solution.DimmingModuleCount = selectedModel.Field<int>(dimmingModuleCountColumnName);
            solution.AdaptiveModuleCount = selectedModel.Field<int>(adaptiveModuleCountColumnName);
            solution.ELVModuleCount = selectedModel.Field<int>(ELVModuleCountColumnName);
            solution.FanSpeedModuleCount = selectedModel.Field<int>(fanSpeedModuleCountColumnName);
            solution.MotorModuleCount = selectedModel.Field<int>(motorModuleCountColumnName);
            solution.PanelType = (PanelType)(selectedModel.Field<int>(panelTypeColumnName));
            // Holds the voltage-list id, not a voltage. It is expanded through VoltageInfos below,
            // while SupportedVoltage keeps the single voltage chosen by the caller.
            int voltageList = selectedModel.Field<int>(voltageListSupportedColumnName);
            //At this point we do not know which supported is selceted hence assign supportedVoltage variable without 0.
            solution.SupportedVoltage = (int)supportedVoltage;
            // Starts as the voltages of this row's own list. For model info ids 3034 and 5262,
            // UpdatePanelDependentProperties replaces it with the voltages of every row sharing
            // the model number.
            solution.VoltagesSupportedByPowerPanel = ModelInfoController.GetController().VoltageInfos[(uint)voltageList].Select(voltage => (int)voltage).ToList().AsReadOnly();
            solution.HasCircuitBreaker = selectedModel.Field<int>(supportsCircuitBreakerColumnName) == 1;
            solution.IsNemaRated = selectedModel.Field<int>(supportNemaRatingColumnName) == 1;
            solution.MaximumLoadsSupported = selectedModel.Field<int>(maximumLoadsSupportedColumnName);
            solution.ContainedModelInfoListId = selectedModel.Field<int?>(containedModelListIdColumnName).HasValue ? selectedModel.Field<int?>(containedModelListIdColumnName)!.Value : 0;
            solution.IsCEDevice = this.IsAnyCEVoltageInSupportedVoltages(voltageList);

            // When the row carries a localization key, the displayed model number is replaced by
            // the localized string. Otherwise the raw ModelNumber column is kept.
            I18NStringKey powerPanelModelNumberI18NStringKey = selectedModel.GetI18NStringKey(ModelNumberStringKeyColumnName, ModelNumberStringIdColumnName);

            if (powerPanelModelNumberI18NStringKey != null)
            {
                solution.ModelNumber = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(powerPanelModelNumberI18NStringKey);
            }
            // For a generic powerpanel set the solution voltage
            // to the first availalbe generic power panel voltage.
            if (PowerPanelModelSolution.IsGenericPanel(modelInfoID))
            {
                // For generic panels with a breaker feed, the feed size mirrors the custom breaker
                // size read above, so this must come after CustomBreakerSize is set.
                if(solution.PowerPanelFeed == PowerPanelFeed.Breaker)
                {
                    solution.FeedSize = solution.CustomBreakerSize;
                }

                // First throws if AvailableVoltagesForGenericPanel is empty, so generic panels
                // need at least one available voltage.
                solution.GenericPanelVoltage = solution.AvailableVoltagesForGenericPanel.First();
            }
            // Runs last because it reads BreakerSize, ModelNumber, SupportedVoltage and PanelSize
            // from the solution filled in above.
            this.UpdatePanelDependentProperties(modelInfoID, solution);
            return solution;
        }

        private bool IsAnyCEVoltageInSupportedVoltages(int voltageListSupported)
        {
            // True when at least one voltage in the list identified by the id is a CE voltage. An
            // empty list gives false.
            return ModelInfoController.GetController().VoltageInfos[(uint)voltageListSupported].Any(voltage => voltage.IsCEVoltage());
        }

        private void UpdatePanelDependentProperties(uint modelInfoID, PowerPanelModelSolution solution)
        {
            _ = ModelInfoController.GetController().GetModelInfo(modelInfoID).EnclosureInfo.EnclosureType;
            // Only model info ids 3034 and 5262 get the per-voltage option lists. For every other
            // id these properties are left as the solution's defaults.
            if (modelInfoID == 3034 || modelInfoID == 5262)
            {
                DataRow[] powerPanelDataSet = this.GetPowerPanelInfo(solution.ModelInfoId, solution.PanelType, PowerPanelProperty.Unknown, null);
                // Circuit selector choices are the distinct MaximumLinks values among rows with
                // the same breaker size as the solution, in row order and unsorted.
                solution.CircuitSelectorsSupportedForCurrentVoltage = powerPanelDataSet.AsEnumerable().Where(panelModel => panelModel.Field<int>(breakerSizeColumnName) == solution.BreakerSize).Select(panelModel => panelModel.Field<int>(maximumLinksColumnName)).Distinct().ToList().AsReadOnly();
                List<int> voltagesSupported = new List<int>();
                // Gathers the voltages of every voltage list used by rows with the same model
                // number. A voltage appearing in two lists is added twice, because only the list
                // ids are made distinct.
                powerPanelDataSet.AsEnumerable().Where(panelModel => panelModel.Field<string>(modelNumberColumnName) == solution.ModelNumber).Select(panelModel => panelModel.Field<int>(voltageListSupportedColumnName)).Distinct().ToList().ForEach(voltageList =>
                voltagesSupported.AddRange(ModelInfoController.GetController().VoltageInfos[(uint)voltageList].Select(voltage => (int)voltage).ToList()));
                solution.VoltagesSupportedByPowerPanel = voltagesSupported.AsReadOnly();
                // Rows that support the solution's voltage at its breaker size. The model numbers,
                // panel sizes and load counts below are all drawn from this set.
                List<DataRow> filteredModels = powerPanelDataSet.AsEnumerable().Where(panelModel => ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(voltageListSupportedColumnName)].Contains((VoltageTypes)solution.SupportedVoltage) && panelModel.Field<int>(breakerSizeColumnName) == solution.BreakerSize).ToList();
                solution.ModelNumbersSupportedForPowerPanelVoltage = (filteredModels.Select(panelModel => panelModel.Field<string>(modelNumberColumnName)).Distinct()).ToList().AsReadOnly();
                solution.PanelSizesSupportedForPowerPanelVoltage = (from panelSize in (filteredModels.Select(panelModel => (PowerPanelSize)(panelModel.Field<int>(panelSizeColumnName))).Distinct())
                                                                    orderby panelSize
                                                                    select panelSize).ToList().AsReadOnly();
                // Load choices are narrowed further to the solution's current panel size, made
                // distinct and sorted ascending.
                solution.LoadsSupportedForPowerPanelVolatageAndSize = (from loads in (filteredModels.Where(panelModel => panelModel.Field<int>(panelSizeColumnName) == (int)solution.PanelSize).Select(panelModel => panelModel.Field<int>(maximumLoadsSupportedColumnName)).Distinct())
                                                                       orderby loads
                                                                       select loads).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gest the power panel solution for the supplied parameters.
        /// </summary>
        /// <param name="drivingProperty">Changed property and its new value</param>
        /// <param name="powerPanelModelSolution">Current power panel solution</param>
        /// <returns>Power panel solution</returns>
        internal PowerPanelModelSolution GetPowerPanelModelSolution(PowerPanelPropertyChangeArguments drivingProperty, PowerPanelModelSolution powerPanelModelSolution)
        {
            DataRow[] powerPanelDataSet = null;
            IEnumerable<DataRow> powerPanelModels = null;
            // Works on a clone, so the caller's solution object is never changed even though the
            // cases below assign the new value to it.
            powerPanelModelSolution = powerPanelModelSolution.CloneInternal();
            var modelInfoId = powerPanelModelSolution.ModelInfoId;
            object val = drivingProperty.NewValueForChangedProperty;
            var changedProperty = drivingProperty.ChangedProperty;
            // Any change to a module count other than dimming or TVM switches the panel type to
            // SATALink before rows are loaded, so the query and distance both use that type.
            if (changedProperty == PowerPanelProperty.XPModuleCount || changedProperty == PowerPanelProperty.AdaptiveModuleCount || changedProperty == PowerPanelProperty.ELVModuleCount || changedProperty == PowerPanelProperty.MotorModuleCount || changedProperty == PowerPanelProperty.FanSpeedModuleCount)
            {
                powerPanelModelSolution.PanelType = PanelType.SATALink;
            }
            // A panel type change is turned into a dimming count change. A lighting panel with no
            // dimming modules is given 1, and otherwise the current count is kept. For example,
            // switching to Lighting with a dimming count of 0 runs the rest of the method as
            // DimmingModuleCount = 1.
            if (changedProperty is PowerPanelProperty.PanelType)
            {
                powerPanelModelSolution.PanelType = (PanelType)Convert.ToInt32(val);
                val = powerPanelModelSolution.DimmingModuleCount == 0 && powerPanelModelSolution.PanelType == PanelType.Lighting ? 1 : powerPanelModelSolution.DimmingModuleCount;
                powerPanelModelSolution.DimmingModuleCount = (int)val;
                changedProperty = PowerPanelProperty.DimmingModuleCount;
            }

            // The changed property and its value are passed to the query, so the database already
            // narrows the rows, for example to rows with the requested panel size. The switch
            // below repeats that match in memory.
            powerPanelDataSet = this.GetPowerPanelInfo(powerPanelModelSolution.ModelInfoId, powerPanelModelSolution.PanelType, changedProperty, val);


            // filter based on currently selected breaker size(Security-Core will have special default values)
            if (ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo.EnclosureType != EnclosureType.LNDC)
            {
                // Keeps rows whose breaker size is the project's most common amperage, rows that
                // support the alternate voltage at the alternate amperage, and rows with a breaker
                // size of 0. Demo projects set to all voltages keep every row. LNDC enclosures
                // skip this filter.
                powerPanelModels = from model in powerPanelDataSet.AsEnumerable()
                                   where
                                       (((model.Field<int>(breakerSizeColumnName) == Project.Fetch().MostCommonAmperage.GetValue()) ||
                                       (ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Contains(Project.Fetch().AlternateVoltage) && model.Field<int>(breakerSizeColumnName) == Project.Fetch().AlternateAmperage.GetValue()) ||
                                       (model.Field<int>(breakerSizeColumnName) == 0)) || this.IsAllVoltagesSetForDemoMode)
                                   select model;
            }
            else
            {
                powerPanelModels = powerPanelDataSet.AsEnumerable();
            }
            // Outside the country tested by IsProjectCreatedForCanadaLocation, NEMA-rated rows are
            // removed before any property match, so a NEMA request there can only be met by
            // non-NEMA rows.
            if (!this.IsProjectCreatedForCanadaLocation)
            {
                powerPanelModels = powerPanelModels.Where(model => model.Field<int>(PowerPanelCalculator.supportNemaRatingColumnName) == 0);
            }
            //Filter power panels based on the driving property
            DataRow selectedModel = null;
            PowerPanelModelSolution solution = new PowerPanelModelSolution();
            IEnumerable<DataRow> filteredModels = null;
            // Each case writes the new value onto the cloned solution and keeps only rows whose
            // column equals it exactly. The solution's other values are then used by
            // GetBestPossibleModel to choose among those rows.
            switch (changedProperty)
            {
                case PowerPanelProperty.SupportedVoltage:
                    {
                        // A row matches when its voltage list contains the requested voltage, so
                        // rows with several voltages can match more than one request.
                        powerPanelModelSolution.SupportedVoltage = Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Contains((VoltageTypes)powerPanelModelSolution.SupportedVoltage));
                        break;
                    }
                case PowerPanelProperty.CircuitBreaker:
                    {
                        powerPanelModelSolution.HasCircuitBreaker = Convert.ToInt32(val) == 1;
                        // val is expected to convert to 1 or 0. It is compared directly with the
                        // SupportsCircuitBreaker column.
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(PowerPanelCalculator.supportsCircuitBreakerColumnName) == Convert.ToInt32(val));
                        break;
                    }
                case PowerPanelProperty.PanelSize:
                    {
                        powerPanelModelSolution.PanelSize = (PowerPanelSize)Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(panelSizeColumnName) == (int)powerPanelModelSolution.PanelSize);
                        break;
                    }
                case PowerPanelProperty.MaximumLoadsSupported:
                    {
                        powerPanelModelSolution.MaximumLoadsSupported = Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(maximumLoadsSupportedColumnName) == powerPanelModelSolution.MaximumLoadsSupported);
                        break;
                    }
                case PowerPanelProperty.IsNemaRated:
                    {
                        powerPanelModelSolution.IsNemaRated = Convert.ToInt32(val) == 1;
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(PowerPanelCalculator.supportNemaRatingColumnName) == Convert.ToInt32(val));
                        break;
                    }
                case PowerPanelProperty.TotalLinksSupported:
                    {
                        powerPanelModelSolution.TotalLinksSupported = Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(maximumLinksColumnName) == powerPanelModelSolution.TotalLinksSupported);
                        break;
                    }
                case PowerPanelProperty.PowerPanelFeed:
                    {
                        powerPanelModelSolution.PowerPanelFeed = (PowerPanelFeed)Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(powerPanelFeedColumnName) == (int)powerPanelModelSolution.PowerPanelFeed);
                        break;
                    }
                case PowerPanelProperty.PowerPanelFeedType:
                    {
                        powerPanelModelSolution.PowerPanelFeedType = (PowerPanelFeedType)Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(powerPanelFeedTypeColumnName) == (int)powerPanelModelSolution.PowerPanelFeedType);
                        break;
                    }
                case PowerPanelProperty.CustomBreakerSize:
                    {
                        powerPanelModelSolution.CustomBreakerSize = Convert.ToInt32(val);
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(customBreakerSizeColumnName) == powerPanelModelSolution.CustomBreakerSize);
                        break;
                    }
                case PowerPanelProperty.ModelNumber:
                    {
                        // A model number picks a row directly and skips the distance ranking.
                        // First throws if no remaining row has that model number.
                        selectedModel = powerPanelModels.Where(model => model.Field<string>(modelNumberColumnName) == val.ToString()).First();
                        break;
                    }
                case PowerPanelProperty.XPModuleCount:
                    {
                        powerPanelModelSolution.XPModuleCount = Convert.ToInt32(val);
                        //Models can be available with RPM count defined in the DB, if it is not than continue with the regular search.
                        filteredModels = GetFilteredModelsBasedOnRPMCount(powerPanelModels, powerPanelModelSolution);
                        // The exact six-count match is tried first. If it finds nothing, only the
                        // changed count has to match.
                        if (filteredModels.Count() == 0)
                        {
                            filteredModels = powerPanelModels.Where(model => model.Field<int>(XPModuleCountColumnName) == powerPanelModelSolution.XPModuleCount);
                        }
                        break;
                    }
                case PowerPanelProperty.DimmingModuleCount:
                    {
                        powerPanelModelSolution.DimmingModuleCount = Convert.ToInt32(val);
                        //Models can be available with RPM count defined in the DB, if it is not than continue with the regular search.
                        filteredModels = GetFilteredModelsBasedOnRPMCount(powerPanelModels, powerPanelModelSolution);
                        if (filteredModels.Count() == 0)
                        {
                            // After the six-count match fails, a lighting panel's dimming count is
                            // capped at 8 before matching. For example, a request for 10 matches
                            // rows with 8 dimming modules.
                            if (powerPanelModelSolution.PanelType == PanelType.Lighting && powerPanelModelSolution.DimmingModuleCount > 8)
                            {
                                powerPanelModelSolution.DimmingModuleCount = 8;
                            }
                            filteredModels = powerPanelModels.Where(model => model.Field<int>(dimmingModuleCountColumnName) == powerPanelModelSolution.DimmingModuleCount);
                        }
                        break;
                    }
                case PowerPanelProperty.AdaptiveModuleCount:
                    {
                        powerPanelModelSolution.AdaptiveModuleCount = Convert.ToInt32(val);
                        //Models can be available with RPM count defined in the DB, if it is not than continue with the regular search.
                        filteredModels = GetFilteredModelsBasedOnRPMCount(powerPanelModels, powerPanelModelSolution);
                        if (filteredModels.Count() == 0)
                        {
                            filteredModels = powerPanelModels.Where(model => model.Field<int>(adaptiveModuleCountColumnName) == powerPanelModelSolution.AdaptiveModuleCount);
                        }
                        break;
                    }
                case PowerPanelProperty.ELVModuleCount:
                    {
                        powerPanelModelSolution.ELVModuleCount = Convert.ToInt32(val);
                        //Models can be available with RPM count defined in the DB, if it is not than continue with the regular search.
                        filteredModels = GetFilteredModelsBasedOnRPMCount(powerPanelModels, powerPanelModelSolution);
                        if (filteredModels.Count() == 0)
                        {
                            filteredModels = powerPanelModels.Where(model => model.Field<int>(ELVModuleCountColumnName) == powerPanelModelSolution.ELVModuleCount);
                        }
                        break;
                    }
                case PowerPanelProperty.FanSpeedModuleCount:
                    {
                        powerPanelModelSolution.FanSpeedModuleCount = Convert.ToInt32(val);
                        //Models can be available with RPM count defined in the DB, if it is not than continue with the regular search.
                        filteredModels = GetFilteredModelsBasedOnRPMCount(powerPanelModels, powerPanelModelSolution);
                        if (filteredModels.Count() == 0)
                        {
                            filteredModels = powerPanelModels.Where(model => model.Field<int>(fanSpeedModuleCountColumnName) == powerPanelModelSolution.FanSpeedModuleCount);
                        }
                        break;
                    }
                case PowerPanelProperty.MotorModuleCount:
                    {
                        powerPanelModelSolution.MotorModuleCount = Convert.ToInt32(val);
                        //Models can be available with RPM count defined in the DB, if it is not than continue with the regular search.
                        filteredModels = GetFilteredModelsBasedOnRPMCount(powerPanelModels, powerPanelModelSolution);
                        if (filteredModels.Count() == 0)
                        {
                            filteredModels = powerPanelModels.Where(model => model.Field<int>(motorModuleCountColumnName) == powerPanelModelSolution.MotorModuleCount);
                        }
                        break;
                    }
                case PowerPanelProperty.TVMModuleCount:
                    {
                        powerPanelModelSolution.TVMModuleCount = Convert.ToInt32(val);
                        // TVM count is matched on its own, with no six-count match attempted
                        // first.
                        filteredModels = powerPanelModels.Where(model => model.Field<int>(TVMModuleCountColumnName) == powerPanelModelSolution.TVMModuleCount);
                        break;
                    }
                case PowerPanelProperty.IsCEDevice:
                    {
                        powerPanelModelSolution.IsCEDevice = Convert.ToBoolean(val);
                        // Keeps rows with at least one voltage whose CE status equals the request.
                        // A row listing both kinds of voltage passes either way.
                        filteredModels = powerPanelModels.Where(model => ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Any(VoltageTypes => VoltageTypes.IsCEVoltage() == powerPanelModelSolution.IsCEDevice));
                        break;
                    }
            }
            // Every case except ModelNumber leaves selectedModel null, so the matching rows are
            // ranked by distance to the updated solution.
            if (selectedModel == null)
            {
                //If the exact match of the calculated criteria is not found, find out the best possible match based on distance formula.
                selectedModel = this.GetBestPossibleModel(filteredModels, powerPanelModelSolution);
            }

            // even though we are corelating voltage and breaker size in gulliver UI, if we call powerPanelSevice with direct voltage and breaker sizem combination where the attribute 
            // is not supported, than selected model may not contain the requested voltage in this case UI is not broken beacause it does not populates/fills volage/breakersize based on 
            // the output solution from this method, however unit test passes invalid combination so our UI and output solution does not match and that cause issue.
            VoltageTypes requestedSupportedVoltage = (VoltageTypes)powerPanelModelSolution.SupportedVoltage;
            // The chosen row may not support the requested voltage, for example when a voltage and
            // breaker pair that no model offers is passed in. The solution then takes the first
            // project voltage the row supports, so its voltage and its row agree.
            if (!ModelInfoController.GetController().VoltageInfos[(uint)selectedModel.Field<int>(voltageListSupportedColumnName)].Contains(requestedSupportedVoltage))
            {
                requestedSupportedVoltage = this.GetSupportedVoltageFromVoltageList(selectedModel);
            }
            return this.CreatePowerPanelModelSolution(selectedModel, powerPanelModelSolution.ModelInfoId, requestedSupportedVoltage);
        }

        /// <summary>
        /// Gets the generic power panel solution
        /// </summary>
        /// <param name="panelType">Panel type</param>
        /// <param name="loadsSupported">Loads</param>
        /// <param name="modelInfoId">Model info id</param>
        /// <returns></returns>
        internal PowerPanelModelSolution GetPowerPanelModelSolutionForGenericPanel(PanelType panelType, int loadsSupported, uint modelInfoId)
        {
            // By default the first row for the panel type is used.
            IEnumerable<DataRow> powerPanelModels = this.GetPowerPanelInfo(modelInfoId, panelType, PowerPanelProperty.Unknown, null).AsEnumerable();
            DataRow selectedModel = powerPanelModels.First();
            if (panelType == PanelType.Other)
            {
                // For PanelType.Other, picks among rows whose PANELTYPE is 4 the one with the
                // smallest maximum load count that still covers loadsSupported. For example, rows
                // for 24, 48 and 96 loads with 30 requested give the 48-load row. First throws if
                // no row covers the request.
                selectedModel = powerPanelModels.Where(model => model.Field<int>(PowerPanelCalculator.panelTypeColumnName) == 4).OrderBy(model => model.Field<int>(PowerPanelCalculator.maximumLoadsSupportedColumnName)).First(model => model.Field<int>(PowerPanelCalculator.maximumLoadsSupportedColumnName) >= loadsSupported);
            }
            VoltageTypes voltageType = this.GetSupportedVoltageFromVoltageList(selectedModel);
            return this.CreatePowerPanelModelSolution(selectedModel, modelInfoId, voltageType);
        }

        /// <summary>
        /// Gets the first available supported voltage
        /// </summary>
        /// <param name="model">Power panel Data row</param>
        /// <returns>Voltage type</returns>
        private VoltageTypes GetSupportedVoltageFromVoltageList(DataRow model)
        {
            // Returns the first voltage in the row's list that is the project's most common or
            // alternate voltage. A demo project set to all voltages gets the first voltage in the
            // list. With no match, the result is the enum's default value.
            return (ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].FirstOrDefault(voltage => voltage == Project.Fetch().MostCommonVoltage || voltage == Project.Fetch().AlternateVoltage || this.IsAllVoltagesSetForDemoMode));
        }

        /// <summary>
        /// refine the search based on RPM
        /// </summary>
        /// <param name="powerPanelModels"></param>
        /// <returns></returns>
        private IEnumerable<DataRow> GetFilteredModelsBasedOnRPMCount(IEnumerable<DataRow> powerPanelModels, PowerPanelModelSolution powerPanelModelSolution)
        {
            // Exact match on the XP, dimming, adaptive, ELV, motor and fan speed counts. TVM count
            // is not compared. The query is deferred, so every Count and every later enumeration
            // runs it again over the source.
            return powerPanelModels.Where(model => model.Field<int>(XPModuleCountColumnName) == powerPanelModelSolution.XPModuleCount
                && model.Field<int>(dimmingModuleCountColumnName) == powerPanelModelSolution.DimmingModuleCount
                && model.Field<int>(adaptiveModuleCountColumnName) == powerPanelModelSolution.AdaptiveModuleCount
                && model.Field<int>(ELVModuleCountColumnName) == powerPanelModelSolution.ELVModuleCount
                && model.Field<int>(motorModuleCountColumnName) == powerPanelModelSolution.MotorModuleCount
                && model.Field<int>(fanSpeedModuleCountColumnName) == powerPanelModelSolution.FanSpeedModuleCount).AsEnumerable();
        }

        /// <summary>
        /// Checks if a panel with the specified combination is supported
        /// </summary>
        /// <param name="enclosureType">Enclosure type</param>
        /// <returns>Boolean value</returns>
        internal bool IsPanelSupported(EnclosureType enclosureType)
        {
            // Only CC60 and EC enclosures are checked, against defaults for model info ids 2868
            // and 3027. Every other enclosure is reported as supported. The check calls
            // GetDefaultPowerPanelModel, so it also updates the cached default rows and
            // SupportsOnlyCCPPanel.
            bool isSupported = true;
            switch (enclosureType)
            {
                case EnclosureType.CC60:
                    isSupported = this.GetDefaultPowerPanelModel(2868) is not null;
                    break;
                case EnclosureType.EC:
                    isSupported = this.GetDefaultPowerPanelModel(3027) is not null;
                    break;
            }
            return isSupported;
        }

        /// <summary>
        /// Checks if you already have a default load raider model solution. If it calculated and already stored(used) we can just re-send this solution to UI. We wont have to recalculate it from database
        /// </summary>
        /// <returns>Boolean value indication if we already have the solution or not</returns>
        private bool IsDefaultLPModelAvailable()
        {
            bool isAvailable = false;
            // The stored row is reused only after a calculation has marked it current and it is
            // not null. Even then it must still fit the project's present voltages, so a voltage
            // change invalidates it without resetting the flag.
            if (!this.ReCalculationRequiredForDefaultLPModel && this.defaultDataRowForLP != null)
            {
                // Does much any power panel model is compatible with the project and project environment
                // if not than the model solution is invalid
                isAvailable = this.IsDefaultModelAvailable(defaultDataRowForLP);
            }
            return isAvailable;
        }

        /// <summary>
        /// Checks if you already have a default load raider with interface  model solution. If it calculated and already stored(used) we can just re-send this solution to UI. We wont have to recalculate it from database
        /// </summary>
        /// <returns>Boolean value indication if we already have the solution or not</returns>
        private bool IsDefaultLPWithInterfaceModelAvailable()
        {
            // Same rule as IsDefaultLPModelAvailable, applied to the row kept for CC60 enclosures
            // with platform type 8192.
            bool isAvailable = false;
            if (!this.ReCalculationRequiredForDefaultLPWithInterfaceModel && this.defaultDataRowForLPWithInterface != null)
            {
                // Does much any power panel model is compatible with the project and project environment
                // if not than the model solution is invalid
                isAvailable = this.IsDefaultModelAvailable(defaultDataRowForLPWithInterface);
            }
            return isAvailable;
        }

        /// <summary>
        /// Checks if the Power Panels are available at least for one project voltage
        /// </summary>
        /// <param name="dataRow"> The data row based on which we check the availability </param>
        /// <returns>Boolean value indication if project voltages have models or not</returns>
        private bool IsDefaultModelAvailable(DataRow dataRow)
        {
            // Lighting rows need a matching voltage and amperage pair. For example, a row at the
            // most common voltage with a breaker size other than the most common amperage fails
            // unless it also meets the alternate pair. Other panel types need only a voltage
            // match. A demo project set to all voltages accepts any row whose list is not empty.
            bool isAvailable = false;
            int voltageList = dataRow.Field<int>(voltageListSupportedColumnName);
            int breakerSize = dataRow.Field<int>(breakerSizeColumnName);
            // If it is Load Raider we must consider only power panels which operates in two voltages
            //  At 120v  - 20 amp and at 230v - 16amp(Europe designers project voltage location - we did not want to lose this , so in this case you get power panels based on Curent/Alternate voltage)
            if (dataRow.Field<int>(panelTypeColumnName) == (int)PanelType.Lighting)
            {
                isAvailable = ModelInfoController.GetController().VoltageInfos[(uint)voltageList].Any(voltage => voltage == Project.Fetch().MostCommonVoltage && breakerSize == Project.Fetch().MostCommonAmperage.GetValue() || voltage == Project.Fetch().AlternateVoltage && breakerSize == Project.Fetch().AlternateAmperage.GetValue() || this.IsAllVoltagesSetForDemoMode);
            }
            else
            {
                isAvailable = ModelInfoController.GetController().VoltageInfos[(uint)voltageList].Any(voltage => voltage == Project.Fetch().MostCommonVoltage || voltage == Project.Fetch().AlternateVoltage || this.IsAllVoltagesSetForDemoMode);
            }
            return isAvailable;
        }

        /// <summary>
        /// Gets the Calculated default power panel model based on the modelInfoId
        /// </summary>
        /// <param name="modelInfoId">ModelInfoId</param>
        /// <returns>DataRow</returns>
        private DataRow GetDefaultPowerPanelModel(uint modelInfoId)
        {
            // Starts with the most common voltage and amperage. The lambda below captures these
            // locals, so reassigning them before the second call makes that call search with the
            // alternate values.
            int voltage = (int)Project.Fetch().MostCommonVoltage;
            int amperage = Project.Fetch().MostCommonAmperage.GetValue();
            ModelInfo enclosureModelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);
            // CC60 enclosures are split by platform type: 8192 uses
            // defaultDataRowForLPWithInterface, and any other value uses defaultDataRowForLP.
            // Every other enclosure is neither.
            bool isLegacyLPPanel = enclosureModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CC60 && (int)enclosureModelInfo.ToolboxPlatformTypes != 8192;
            bool isNewLPPanel = enclosureModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CC60 && (int)enclosureModelInfo.ToolboxPlatformTypes == 8192;
            bool isDefaultRowForCCPPanel = false;
            bool useAlternateAmperage = false;
            List<DataRow> dataRows = new List<DataRow>();

            // Fills dataRows for the current voltage and amperage. It may run twice, and it writes
            // the cached default rows and SupportsOnlyCCPPanel as side effects.
            Action PopulatePowerPanelDataRows = () =>
            {
                // If the default load raider model has to be calculated
                if (isLegacyLPPanel && !this.IsDefaultLPModelAvailable() || isNewLPPanel && !this.IsDefaultLPWithInterfaceModelAvailable())
                {
                    // Lighting rows with a breaker feed type at the current amperage and voltage,
                    // or every such row in demo mode with all voltages. Finding any rows clears
                    // SupportsOnlyCCPPanel.
                    dataRows = this.GetPowerPanelInfo(modelInfoId, PanelType.Lighting, PowerPanelProperty.PowerPanelFeedType, PowerPanelFeedType.Breaker).AsEnumerable().Where(panelModel => panelModel.Field<int>(breakerSizeColumnName) == amperage && ModelInfoController.GetController().VoltageInfos[(uint)panelModel.Field<int>(voltageListSupportedColumnName)].Select(v => (int)v).Contains(voltage) || this.IsAllVoltagesSetForDemoMode).ToList();
                    this.SupportsOnlyCCPPanel = false;

                    // With no breaker-fed lighting row, falls back to SATALink rows with a circuit
                    // breaker feed type and exactly 3 dimming modules. The CCP flags set here
                    // force a second run with the alternate voltage.
                    if (dataRows.Count == 0) 
                    {
                        dataRows = this.GetPowerPanelInfo(modelInfoId, PanelType.SATALink, PowerPanelProperty.PowerPanelFeedType, PowerPanelFeedType.CircuitBreaker).AsEnumerable().Where(panelModel => panelModel.Field<int>(dimmingModuleCountColumnName) == 3).ToList();
                        // if circuit breaker based power panel does not exist
                        // choose a default dimming module for panels with no breakers.
                        this.SupportsOnlyCCPPanel = true;
                        isDefaultRowForCCPPanel = true;
                    }

                    // Represents the default load raider (with interface) datarow
                    if (isLegacyLPPanel)
                    {
                        this.defaultDataRowForLP = dataRows.FirstOrDefault();
                    }
                    else
                    {
                        this.defaultDataRowForLPWithInterface = dataRows.FirstOrDefault();
                    }
                }
                else if (PowerPanelModelSolution.IsGenericPanel(modelInfoId)|| enclosureModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LNDC)
                {
                    // Generic panels and LNDC enclosures use every row for the model, unfiltered
                    // by voltage.
                    dataRows = this.GetPowerPanelInfo(modelInfoId, PanelType.Unknown, PowerPanelProperty.Unknown, null).AsEnumerable().ToList();
                }
                // For all other panel types

                // Filter the rows based on 
                else if(!isLegacyLPPanel && !isNewLPPanel)
                {
                    // 1. project voltage
                    // 2. Panel sizes which support load raider and interface
                    dataRows = this.GetPowerPanelInfo(modelInfoId, PanelType.Unknown, PowerPanelProperty.Unknown, null).AsEnumerable().Where(panelModel =>
                            ((panelModel.Field<int>(breakerSizeColumnName) == amperage && (int)this.GetSupportedVoltageFromVoltageList(panelModel)  == voltage) || this.IsAllVoltagesSetForDemoMode)
                                && panelModel.Field<int>(supportsCircuitBreakerColumnName) == 0 && panelModel.Field<int>(supportNemaRatingColumnName) == 0
                                && (panelModel.Field<int>(TVMModuleCountColumnName) == 0)).ToList();
                }
                else if(isNewLPPanel)
                {
                    // A CC60 row already judged reusable is returned as the only candidate,
                    // without a database query.
                    dataRows = new List<DataRow>() { this.defaultDataRowForLPWithInterface };
                }
                else if (isLegacyLPPanel)
                {
                    dataRows = new List<DataRow>() { this.defaultDataRowForLP };
                }
            };

                
            PopulatePowerPanelDataRows();

            // If ther is no model that satisfies the above critiria we will have to check for the alternate 
            // Voltage. Generic power panel for 208V or 230V will be running as per RS model info data set
            if (dataRows.Count() == 0 | isDefaultRowForCCPPanel | useAlternateAmperage)
            {
                voltage = (int)Project.Fetch().AlternateVoltage;
                amperage = Project.Fetch().AlternateAmperage.GetValue();
                PopulatePowerPanelDataRows();
            }
            // A stored row marks the default as current, so later calls may reuse it while
            // IsDefaultModelAvailable accepts it. A null row forces recalculation next time.
            this.ReCalculationRequiredForDefaultLPModel = defaultDataRowForLP is null;
            this.ReCalculationRequiredForDefaultLPWithInterfaceModel = defaultDataRowForLPWithInterface is null;
            // Null when no row qualified. IsPanelSupported relies on that null.
            DataRow defaultDataRow = dataRows.FirstOrDefault();
            // For Quantum Resi or RadioRa3 the default model is the one with feed type 3 and panel size 1 when available
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // For the product types tested by IsQuantumResiOrRadioRa3, a row with feed type 3
                // and panel size 1 is preferred over the first row when one exists.
                DataRow defaultModelFilteredWithPSFRSize = dataRows.FirstOrDefault(datarow => datarow.Field<int?>(powerPanelFeedTypeColumnName).HasValue && (datarow.Field<int?>(powerPanelFeedTypeColumnName) == 3 && datarow.Field<int>(panelSizeColumnName) == 1));
                if (defaultModelFilteredWithPSFRSize != null)
                {
                    defaultDataRow = defaultModelFilteredWithPSFRSize;
                }
            }
            return defaultDataRow;
        }

        /// <summary>
        /// Gets the power panel solution for the supplied properties.
        /// </summary>
        /// <param name="modelInfoId"></param>
        /// <returns></returns>
        internal PowerPanelModelSolution GetDefaultPowerPanelModelSolution(uint modelInfoId)
        {
            // The solution's voltage is the first project voltage that the default row supports.
            DataRow selectedModel = this.GetDefaultPowerPanelModel(modelInfoId);
            VoltageTypes requestedSupportedVoltage = this.GetSupportedVoltageFromVoltageList(selectedModel);
            return this.CreatePowerPanelModelSolution(selectedModel, modelInfoId, requestedSupportedVoltage);
        }

        /// <summary>
        /// Gets the power panel solution for the supplied parameters.
        /// </summary>
        /// <param name="powerPanelInfoId"></param>
        /// <returns></returns>
        internal PowerPanelModelSolution GetPowerPanelModelSolution(uint modelInfoId, uint powerPanelInfoId)
        {
            DataRow selectedModel = null;
            // Cached ids are searched in memory by POWERPANELMODELID among the non-obsolete rows.
            // Other ids ask the database for that single id. First
            // throws if no row has it.
            if (modelInfoId == 3027 || PowerPanelModelSolution.IsGenericPanel(modelInfoId))
            {
                selectedModel = this.GetPowerPanelInfo(modelInfoId, PanelType.Unknown, PowerPanelProperty.Unknown, null).AsEnumerable().First(row => row.Field<int>(powerPanelInfoIdColumnName) == powerPanelInfoId);
            }
            else
            {
                selectedModel = this.GetPowerPanelInfo(modelInfoId, PanelType.Unknown, PowerPanelProperty.PowerPanelModelInfoId, powerPanelInfoId).AsEnumerable().First();
            }
            VoltageTypes requestedSupportedVoltage = this.GetSupportedVoltageFromVoltageList(selectedModel);
            return this.CreatePowerPanelModelSolution(selectedModel, modelInfoId, requestedSupportedVoltage);
        }

        /// <summary>
        /// Gets the list of power panel feed types
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>List of PowerPanelFeedTypes</returns>
        internal ReadOnlyCollection<PowerPanelFeedType> GetAvailablePowerPanelFeedTypes(uint modelInfoId, PanelType modularPanelType)
        {
            List<PowerPanelFeedType> powerPanelFeedTypes = new List<PowerPanelFeedType>();
            if (ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo is not null && ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo.EnclosureType == EnclosureType.SecondaryTransformer)
            {
                // Secondary transformer enclosures offer every feed type except Unknown, without
                // querying. Other enclosures get the types found in the rows. Both are made
                // distinct and sorted by enum value.
                powerPanelFeedTypes.AddRange(Enum.GetValues(typeof(PowerPanelFeedType)).OfType<PowerPanelFeedType>().Where(feedType => feedType is not PowerPanelFeedType.UnKnown));
            }
            else
            {
                powerPanelFeedTypes.AddRange(this.GetAvailableParametersForPowerPanels(modelInfoId, modularPanelType, PowerPanelProperty.PowerPanelFeedType).Select(value => (PowerPanelFeedType)value));
            }
            return powerPanelFeedTypes.Distinct().OrderBy(feedType => feedType).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the list of power panel feeds
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>List of PowerPanelFeeds</returns>
        internal ReadOnlyCollection<PowerPanelFeed> GetAvailablePowerPanelFeeds(uint modelInfoId, PanelType modularPanelType)
        {
            List<PowerPanelFeed> powerPanelFeeds = new List<PowerPanelFeed>();
            if (ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo is not null && ModelInfoController.GetController().GetModelInfo(modelInfoId).EnclosureInfo.EnclosureType == EnclosureType.SecondaryTransformer)
            {
                powerPanelFeeds.AddRange(Enum.GetValues(typeof(PowerPanelFeed)).OfType<PowerPanelFeed>());
            }
            else
            {
                powerPanelFeeds.AddRange(this.GetAvailableParametersForPowerPanels(modelInfoId, modularPanelType, PowerPanelProperty.PowerPanelFeed).Select(value => (PowerPanelFeed)value));
            }

            // Unknown is removed from both sources, so the enumeration path and the database path
            // never offer it.
            powerPanelFeeds.RemoveAll(powerPanelFeed => (powerPanelFeed == PowerPanelFeed.UnKnown));
            return powerPanelFeeds.Distinct().OrderBy(panelFeed => panelFeed).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the list of supported custom breaker size
        /// </summary>
        /// <param name="modelInfoId">Model Info Id</param>
        /// <param name="modularPanelType">Panel Type</param>
        /// <returns>List of Breaker Size</returns>
        internal ReadOnlyCollection<int> GetCustomBreakerSize(uint modelInfoId, PanelType modularPanelType)
        {
            List<int> breakerSizeList = new List<int>();
            breakerSizeList.AddRange(this.GetAvailableParametersForPowerPanels(modelInfoId, modularPanelType, PowerPanelProperty.CustomBreakerSize));
            // Distinct custom breaker sizes from the query, sorted ascending.
            return breakerSizeList.Distinct().OrderBy(breakerSize => breakerSize).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the IP's voltage and amperage distinct set 
        /// </summary>
        /// <returns>Voltage Breaker Size Pair list</returns>
        internal ReadOnlyCollection<VoltageBreakerSizePair> GetVoltageBreakerSizePairs(uint modelInfoId, PanelType modularPanelType)
        {
            List<VoltageBreakerSizePair> availableVoltageBreakerSize = new List<VoltageBreakerSizePair>();
            // Considers only rows with a TVM module count of 0. For each distinct voltage-list id
            // it pairs every voltage of that list with every distinct breaker size found on rows
            // using that list. For example, a list of two voltages with breaker sizes 20 and 16
            // gives four pairs. Pairs repeated across lists are not merged.
            DataRow[] panelInfo = this.GetPowerPanelInfo(modelInfoId, modularPanelType, PowerPanelProperty.TVMModuleCount, 0);
            panelInfo.Select(model => (uint)(model.Field<int>(voltageListSupportedColumnName))).Distinct().ToList().ForEach(voltageList =>
            {
                IEnumerable<int> amperageTypes = panelInfo.Where(model => model.Field<int>(voltageListSupportedColumnName) == (int)voltageList).Select(model => model.Field<int>(breakerSizeColumnName)).Distinct();
                ModelInfoController.GetController().VoltageInfos[voltageList].ToList().ForEach(voltage =>
                {
                    amperageTypes.ToList().ForEach(amperage =>
                    {
                        // Maps an amperage to the first BreakerSizeTypes value whose GetValue
                        // equals it. An amperage with no such value gives the enum's default.
                        BreakerSizeTypes breakerSizeType = Enum.GetValues(typeof(BreakerSizeTypes)).OfType<BreakerSizeTypes>().FirstOrDefault(amp => (amp.GetValue() == amperage));
                        availableVoltageBreakerSize.Add(new VoltageBreakerSizePair(voltage, breakerSizeType));
                    });
                });
            });
            return availableVoltageBreakerSize.AsReadOnly();
        }

        /// <summary>
        /// Determines whether power panel is available for the voltages.
        /// </summary>
        /// <param name="modelInfoId">Model info id</param>
        /// <param name="modularPanelType">Panel type</param>
        /// <param name="availableVoltages">available voltages</param>
        /// <returns></returns>
        internal bool IsPowerPanelAvailableForVoltages(uint modelInfoId, PanelType modularPanelType, ReadOnlyCollection<VoltageBreakerSizePair> availableVoltages)
        {
            // True only when every pair is served by some row supporting its voltage at its
            // breaker size. A pair with BreakerSize Unknown matches any breaker size, and an empty
            // list gives true.
            var powerPanelCollection = this.GetPowerPanelInfo(modelInfoId, modularPanelType, PowerPanelProperty.Unknown, null);
            bool panelExistForAllVoltages = true;
            availableVoltages.ToList().ForEach(voltageBreakerpair =>
            {
                // means pwoer panel for the provideded voltage configuration does not exist , we do not want to show a wrong panel here , because it 
                // will cause error if any other property is changed for the very same panel.
                if (!powerPanelCollection.Any(model => ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>(voltageListSupportedColumnName)].Contains(voltageBreakerpair.Voltage) &&
                                                        (model.Field<int>(breakerSizeColumnName) == voltageBreakerpair.BreakerSize.GetValue() || voltageBreakerpair.BreakerSize == BreakerSizeTypes.Unknown)))                                                         
                {
                    panelExistForAllVoltages = false;
                }
            });
            return panelExistForAllVoltages;
        }
        // True for a demo project whose most common voltage is set to all voltages
        private bool IsAllVoltagesSetForDemoMode
        {
            get
            {
                Project project = Project.Fetch();
                // The all-voltages demo setting is stored as Int32.MaxValue in MostCommonVoltage.
                // Outside a demo project that value does not count.
                if ((int)project.MostCommonVoltage == Int32.MaxValue && project.IsDemoProject)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Static memo for GetMaxTVMCountForPanel on non-CC60 enclosures, keyed by model info id
        /// and maximum loads. It lives for the whole process.
        /// </summary>
        private static Belridor.Gulliver.Infrastructure.Utilities.MultiKeyDictionary<int, int, uint> maxTVMSolutionForXPGP = new MultiKeyDictionary<int, int, uint>();
        /// <summary>
        /// Static memo for CC60 enclosures, keyed by XP, dimming, motor and combined other module
        /// counts. The model info id is not part of the key.
        /// </summary>
        private static Belridor.Gulliver.Infrastructure.Utilities.MultiKeyDictionary<int, int, int, int, uint> maxTVMSolutionForCCP = new MultiKeyDictionary<int, int, int, int, uint>();
    }
}
