/*
 * Chooses a control-panel configuration (a QSPanelSolution) for an Enclosure from candidate rows
 * that the SEL_QSPanelInfo query loads and that are cached per model info id. GetQSPanelInfo feeds
 * the row helpers, and GetPanelSolutions turns rows into solutions and applies size rules for
 * DINStyleAthenaStyle enclosures. The public methods then narrow those solutions by module
 * capacity and by breaker, feed, size and type. Capacity always counts DIN modules plus the
 * control-module allowance from GetControlModuleCount. Project.Fetch() supplies voltages and
 * amperages when a query runs, and nothing in this class clears the cache held by the singleton.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.DomainObjects.PowerPanels.QSPanels;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    #region Class QSPanelSolutionCalculator

    /// <summary>
    /// The QSPanelSolutionCalculator class is a singleton class which define QSPanels solution calculator functionality.
    /// </summary>
    public partial class QSPanelSolutionCalculator : Singleton<QSPanelSolutionCalculator>
    {
        /// <summary>
        /// defines MaximumControlModuleCountForDomesticAthenaPanel constant
        /// </summary>
        public const int MaximumControlModuleCountForDomesticAthenaPanel = 2;

        /// <summary>
        /// defines MaximumControlModuleCountForQSPanel constant
        /// </summary>
        public const int MaximumControlModuleCountForQSPanel = 1;

        /// <summary>
        /// defines MaximumPowerModuleCountForDomesticAthenaPanel constant
        /// </summary>
        public const int MaximumPowerModuleCountForDomesticAthenaPanel = 2;

        /// <summary>
        /// defines MaximumPowerModuleCountForQSPanel constant
        /// </summary>
        public const int MaximumPowerModuleCountForQSPanel = 1;

        /// <summary>
        /// defines MaximumWireLandingBoardModuleCountForDomesticAthenaPanel constant
        /// </summary>
        public const int MaximumWireLandingBoardModuleCountForDomesticAthenaPanel = 4;

        /// <summary>
        /// defines MaximumModuleCountToAllowControlModules constant
        /// </summary>
        public const int MaximumModuleCountToAllowControlModules = 8;

        #region Private constant fields

        /// <summary>
        /// holds the name constant for qs panel info id column
        /// </summary>
        private const string QSPanelInfoIDColumn = "QSPANELINFOID";

        /// <summary>
        /// holds the name constant for component model info id column
        /// </summary>
        private const string ModelInfoIDColumn = "MODELINFOID";

        /// <summary>
        /// holds the name constant for panel size column
        /// </summary>
        private const string PanelSizeColumn = "PanelSize";

        /// <summary>
        /// holds the name constant for panel type column
        /// </summary>
        private const string PanelTypeColumn = "PanelType";

        /// <summary>
        /// holds the name constant for is obsolete column
        /// </summary>
        private const string IsObsoleteColumn = "IsObsolete";

        #endregion


        /// <summary>
        /// Holds the qs panel info data table.
        /// </summary>
        private Dictionary<uint, DataTable> qsPanelInfoDataTable = new Dictionary<uint, DataTable>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QSPanelSolutionCalculator"/> class.
        /// </summary>
        private QSPanelSolutionCalculator() { }

        #region Private Methods

        /// <summary>
        /// This method returns valid Qs panel info based on the passed model info.
        /// </summary>
        /// <param name="modelInfoId">passed model info Id</param>
        /// <param name="propertyType">passed property type</param>
        /// <param name="propertyValue">passed property value</param>
        /// <returns>returns an array of rows.</returns>
        private DataRow[] GetQSPanelInfo(uint modelInfoId, QSPanelProperty propertyType, object propertyValue)
        {
            // Null means no cached table yet; the cache is keyed only by modelInfoId, and every
            // caller in this class passes QSPanelProperty.Unknown and 0.
            DataRow[] qsPanelInfoRows = null;
            if (this.qsPanelInfoDataTable.ContainsKey(modelInfoId))
            {
                // A cached table answers without a database call; the same IsObsolete filter
                // as a fresh query is applied to the rows it holds.
                qsPanelInfoRows = this.qsPanelInfoDataTable[modelInfoId].Select("IsObsolete < 1");
            }

            // A missing entry and an empty cached table both lead to a fresh query, so a model
            // whose query returns no rows is queried again on every call.
            if (qsPanelInfoRows == null || !qsPanelInfoRows.Any())
            {
                // The columns are declared before loading so LoadDataTable fills a fixed schema,
                // and the names used by the filters and Field calls below exist even when no rows
                // come back.
                DataTable qsPanelInfoTable = new DataTable();
                qsPanelInfoTable.Columns.Add(QSPanelInfoIDColumn, typeof(int));
                qsPanelInfoTable.Columns.Add(ModelInfoIDColumn, typeof(int));
                qsPanelInfoTable.Columns.Add("VOLTAGELISTSUPPORTED", typeof(int));
                qsPanelInfoTable.Columns.Add("BreakerSize", typeof(int));
                qsPanelInfoTable.Columns.Add("PanelBreakerType", typeof(int));
                qsPanelInfoTable.Columns.Add("FeedType", typeof(int));
                qsPanelInfoTable.Columns.Add(PanelSizeColumn, typeof(int));
                qsPanelInfoTable.Columns.Add(PanelTypeColumn, typeof(int));
                qsPanelInfoTable.Columns.Add(IsObsoleteColumn, typeof(bool));

                // The query takes the property value as a string, so enums become their integer
                // value and booleans become 1 or 0 before Convert.ToString; for example true
                // becomes 1 and then "1".
                if (propertyValue is System.Enum)
                {
                    propertyValue = (int)propertyValue;
                }
                else if (propertyValue is bool)
                {
                    propertyValue = (bool)propertyValue ? 1 : 0;
                }

                // Both project voltages and the demo-mode flag are read when the query runs, and
                // the flag is sent as 1 or 0.
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoDataSetProvider("SEL_QSPanelInfo"))
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("INPMODELINFOID", (int)modelInfoId);
                    parameters.Add("INPMOSTCMNVOLTAGE", (int)Project.Fetch().MostCommonVoltage);
                    parameters.Add("INPALTVOLTAGE", (int)Project.Fetch().AlternateVoltage);
                    parameters.Add("INPPROPERTYTYPE", (int)propertyType);
                    parameters.Add("INPPROPERTYVALUE", Convert.ToString(propertyValue));
                    parameters.Add("IsAllVoltageForDemoMode", Project.IsAllVoltagesSetForDemoMode() ? 1 : 0);
                    dbProvider.LoadDataTable(qsPanelInfoTable, parameters);
                }
                // The cache stores the complete loaded table; the IsObsolete filter applies only
                // to the rows this call returns.
                this.qsPanelInfoDataTable[modelInfoId] = qsPanelInfoTable;
                qsPanelInfoRows = qsPanelInfoTable.Select("IsObsolete < 1");
            }

            return qsPanelInfoRows;
        }

        /// <summary>
        /// This method returns all the panel solutions for the passed model info id.
        /// </summary>
        /// <param name="modelInfoId">passed model info id</param>
        /// <returns>returns all qs panel solution.</returns>
        private IList<QSPanelSolution> GetAllQSPanelSolution(uint modelInfoId)
        {
            // Unknown and 0 request every row for the model; each row becomes one QSPanelSolution,
            // kept in the order the query returned.
            var results = this.GetQSPanelInfo(modelInfoId, QSPanelProperty.Unknown, 0);
            List<QSPanelSolution> solutions = new List<QSPanelSolution>();
            foreach (var item in results)
            {
                solutions.Add(this.GetQSPanelSolution(item));
            }

            return solutions;
        }

        /// <summary>
        /// This method calculates all the QsPanels which contains the oustanding amperage.
        /// The panel needs to have amperage greater than the total breaker size.
        /// </summary>
        /// <remarks>The available breaker size would have factored in the demand factor on input.</remarks>
        /// <param name="enclosure">passed enclosure instance. </param>
        /// <param name="feedType">passed feed type.</param>
        /// <param name="isControlPanel">whether this enclosure is a control panel or not.</param>
        /// <returns>returns all model info which can be fit on the given enclosure.</returns>
        private IEnumerable<QSPanelSolution> GetPanelSolutions(Enclosure enclosure, PowerPanelFeedType feedType, bool isControlPanel)
        {
            // ToList fixes the candidate list, so the deferred Where filters below and the
            // callers' later filters all enumerate the same in-memory list.
            IEnumerable<QSPanelSolution> allSolutions = this.GetAllQSPanelSolution(enclosure.ModelInfo.Id).ToList();

            //Filter available solutions by size
            if (enclosure.ModelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.DINStyleAthenaStyle)
            {
                // Only DINStyleAthenaStyle enclosures are narrowed by size, and every other
                // enclosure type keeps all solutions; the callers in this class pass whether
                // control modules are present as isControlPanel.
                if (isControlPanel)
                {
                    // With control modules, Large panels are removed.
                    allSolutions = allSolutions.Where(sol => sol.PanelSize != PowerPanelSize.Large);
                }
                else if (feedType != PowerPanelFeedType.FeedThrough)
                {
                    // Without control modules, a feed type other than FeedThrough allows only
                    // Medium panels, while FeedThrough keeps every size.
                    allSolutions = allSolutions.Where(sol => sol.PanelSize == PowerPanelSize.Medium);
                }
            }

            return allSolutions;
        }

        /// <summary>
        /// This method gets the default panel info based on project general settings.
        /// </summary>
        /// <param name="modelInfoId">model info id of the model.</param>
        /// <returns>returns a data row object with the first default panel info.</returns>
        private DataRow GetDefaultQSPanelInfo(uint modelInfoId)
        {
            // Project settings are read once here and passed to QSPanelFilter.CanSelectPanel for
            // each row.
            int mostCommonVoltage = (int)Project.Fetch().MostCommonVoltage;
            int mostCommonAmperage = Project.Fetch().MostCommonAmperage.GetValue();
            int alternateVoltage = (int)Project.Fetch().AlternateVoltage;
            int alternateAmperage = Project.Fetch().AlternateAmperage.GetValue();

            List<DataRow> defaultModels = new List<DataRow>();
            // Rows the filter rejects are dropped; an empty result makes this method return null,
            // which is what IsPanelSupported tests for.
            defaultModels = this.GetQSPanelInfo(modelInfoId, QSPanelProperty.Unknown, 0).AsEnumerable().Where(
                panelModel => QSPanelFilter.CanSelectPanel(panelModel, mostCommonVoltage, alternateVoltage, mostCommonAmperage, alternateAmperage)
            ).ToList();

            // Set Panel Size to Medium for QS DIN Rail Panel Solution 120V on Addition or Default based on the default project settings.
            QSPanelModel qsPanelModel = QSPanelModel.QSDINRailPanel;
            // Enum.TryParse on a numeric string succeeds for any number, so this test is whether
            // modelInfoId equals the QSDINRailPanel120V value; the parse overwrites the initial
            // qsPanelModel value.
            if (Enum.TryParse(modelInfoId.ToString(), out qsPanelModel) && qsPanelModel == QSPanelModel.QSDINRailPanel120V)
            {
                // The HasValue check makes sure a Medium row with a non-null PanelSize exists
                // before searching for it.
                if (defaultModels.Any(row => row.Field<int?>(PanelSizeColumn).HasValue && row.Field<PowerPanelSize>(PanelSizeColumn) == PowerPanelSize.Medium))
                {
                    // For that model a Medium row is preferred over the first matching row.
                    return defaultModels.FirstOrDefault(row => row.Field<PowerPanelSize>(PanelSizeColumn) == PowerPanelSize.Medium);
                }
            }

            // Otherwise the first row passing the filter wins, in query order, or null when none
            // passed.
            return defaultModels.FirstOrDefault();
        }

        /// <summary>
        /// This method returns the supported voltage from the data row passed.
        /// </summary>
        /// <param name="model">data row of the model which has the voltage list information</param>
        /// <returns>returns the voltage.</returns>
        private VoltageTypes GetSupportedVoltageFromVoltageList(DataRow model)
        {
            // VOLTAGELISTSUPPORTED is a key into ModelInfoController's VoltageInfos; the row must
            // be non-null and the column must hold a value, since Field<int> is read directly.
            var supportedVoltages = ModelInfoController.GetController().VoltageInfos[(uint)model.Field<int>("VOLTAGELISTSUPPORTED")];

            // The first voltage in the list that equals the project's most common or alternate
            // voltage is chosen; in demo mode the first voltage in the list is taken, and with no
            // match the default VoltageTypes value is returned.
            return supportedVoltages.FirstOrDefault(r => r == Project.Fetch().MostCommonVoltage || r == Project.Fetch().AlternateVoltage || Project.IsAllVoltagesSetForDemoMode());
        }

        /// <summary>
        /// Gets the breaker size amperage, panel breaker type and the feed type from the row 
        /// </summary>
        /// <param name="row">passed row to get the information for.</param>
        /// <returns>returns the breaker size amperage, panel breaker type and the feed type from the row </returns>
        private BreakerSizeBreakerTypeAndFeedType GetBreakerSizeBreakerTypeAndFeedType(DataRow row)
        {
            // default gives a zeroed value, and each field is then set explicitly from the row.
            BreakerSizeBreakerTypeAndFeedType breakerSection = default(BreakerSizeBreakerTypeAndFeedType);
            // A null BreakerSize maps to BreakerSizeTypes.Unknown; otherwise GetEnumFromValue
            // turns the numeric value into the enum.
            breakerSection.BreakerSize = row.Field<short?>("BreakerSize").HasValue ? BreakerSizeTypesExtensionMethods.GetEnumFromValue(row.Field<short?>("BreakerSize").Value) : BreakerSizeTypes.Unknown;
            // A null breaker type or feed type becomes enum value 0 instead of a failed cast; the
            // same rule applies to FeedType on the next line.
            breakerSection.PanelBreakerType = (PanelBreakerType)(row.Field<short?>("PanelBreakerType") == null ? 0 : row.Field<short>("PanelBreakerType"));
            breakerSection.PanelFeedType = (PowerPanelFeedType)(row.Field<short?>("FeedType") == null ? 0 : row.Field<short>("FeedType"));
            return breakerSection;
        }

        /// <summary>
        /// Gets the QsPanelSolution object from the given row.
        /// </summary>
        /// <param name="row">datarow passed</param>
        /// <returns>returns the qspanel solution instance </returns>
        private QSPanelSolution GetQSPanelSolution(DataRow row)
        {
            // Row-to-solution conversion sits in one place, so GetAllQSPanelSolution, the id-based
            // overload and GetDefaultQSPanelSolution all build solutions the same way.
            return new QSPanelSolution(row);
        }

        #endregion
        /// <summary>
        /// This method checks that the add New component should be enabled or not.
        /// </summary>
        /// <param name="enclosure">passed enclosure instance.</param>
        /// <param name="feedType">type of feed.</param>
        /// <returns>returns if the add new component should be enabled or not.</returns>
        internal bool CanHaveControlModules(Enclosure enclosure, PowerPanelFeedType feedType)
        {
            // Control modules are ruled out only for a DINStyleAthenaStyle enclosure whose feed
            // type is not FeedThrough; every other combination returns true.
            return !((enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DINStyleAthenaStyle) && (feedType != PowerPanelFeedType.FeedThrough));
        }

        /// <summary>
        /// This method gets the index to insert the Component in the enclosure based on the order that is sorted as per the requirements.
        /// </summary>
        /// <param name="enclosure">enclosure in which the component is inserted.</param>
        /// <param name="modelInfo">incoming modelinfo object to add to the panel.</param>
        /// <returns>returns the index.</returns>
        internal int GetInsertIndexForComponent(Enclosure enclosure, ModelInfo modelInfo)
        {
            // relativePosition is the rank of the group holding modelInfo; previousComponentIndex
            // starts at 1 and is returned unchanged for enclosures that are not QS DIN rail
            // panels.
            int relativePosition = 0;
            int previousComponentIndex = 1;
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                // Groups are de-duplicated and ordered by Id, the same walk
                // UpdatePositionInEnclosure uses when numbering components.
                IList<QSPanelPositionTypeInfo> positionInfos = enclosure.QSPanelSolution.QSPanelPositionTypeInfos.Distinct().OrderBy(item => item.Id).ToList();
                QSPanelPositionTypeInfo typeInfo = null;

                foreach (QSPanelPositionTypeInfo typeitem in positionInfos)
                {
                    // The first group whose ModelInfos contain modelInfo decides the position, and
                    // later groups are not checked.
                    if (typeitem.ModelInfos.Contains(modelInfo))
                    {
                        typeInfo = typeitem;
                        relativePosition = positionInfos.IndexOf(typeitem);
                        // Every existing component whose model belongs to a group ranked before
                        // this one adds one to the index.
                        positionInfos.Where(item => positionInfos.IndexOf(item) < relativePosition).ToList().ForEach(item =>
                        {
                            previousComponentIndex += enclosure.ObservablePanelComponents.Count(component => item.ModelInfos.Contains(component.ComponentModelInfo));
                        });
                        break;
                    }
                }

                // typeInfo is dereferenced here, so modelInfo must appear in some group's
                // ModelInfos. Within that group, components whose model sorts at or before
                // modelInfo also count; two components in earlier groups, one at sort order 1 and
                // one of modelInfo itself at sort order 2 give 1 + 2 + 1 + 1 = 5.
                List<PanelPositionTypeCompatibleModelInfo> compatibleModelInfo = typeInfo.CompatibleModelInfo.OrderBy(item => item.SortOrderInGroup).ToList();
                PanelPositionTypeCompatibleModelInfo compatibleInfo = compatibleModelInfo.FirstOrDefault(item => item.ModelInfo == modelInfo);
                // If modelInfo has no compatible entry in its group, only the earlier groups are
                // counted.
                if (compatibleInfo != null)
                {
                    compatibleModelInfo.Where(item => item.SortOrderInGroup <= compatibleInfo.SortOrderInGroup).ToList().ForEach(item =>
                    {
                        previousComponentIndex += enclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo == item.ModelInfo);
                    });
                }
            }

            return previousComponentIndex;
        }

        /// <summary>
        /// This method is responsible for setting the PositionInEnclosure property for a given enclosure instance
        /// </summary>
        /// <param name="enclosure">Enclosure object for which the work needed to happen</param>
        internal void UpdatePositionInEnclosure(Enclosure enclosure)
        {
            // Positions are numbered from 0 across the whole enclosure; enclosures that are not QS
            // DIN rail panels are left untouched.
            uint calculatedPosition = 0;
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                foreach (QSPanelPositionTypeInfo positionInfo in enclosure.QSPanelSolution.QSPanelPositionTypeInfos.Distinct().OrderBy(item => item.Id).ToList())
                {
                    // Within each group, entries are visited by SortOrderInGroup; components of
                    // the same model keep their relative order from ObservablePanelComponents, and
                    // components matching no entry keep their previous Position.
                    positionInfo.CompatibleModelInfo.OrderBy(item => item.SortOrderInGroup).ToList().ForEach(item =>
                    {
                        foreach (IPanelComponent component in enclosure.ObservablePanelComponents)
                        {
                            if (item.ModelInfo == component.ComponentModelInfo)
                            {
                                // Post-increment hands out 0, 1, 2 and so on in visiting order.
                                component.Position = calculatedPosition++;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// This method gets the panel solution for the model info id and the qspanelinfo id passed to the method.
        /// </summary>
        /// <param name="modelInfoId">model info id to get all the solutions.</param>
        /// <param name="qsPanelInfoId">qs panel info id to identify which qs panel solution the caller is looking for.</param>
        /// <returns>qs panel solution instance.</returns>
        internal QSPanelSolution GetQSPanelSolution(uint modelInfoId, uint qsPanelInfoId)
        {
            DataRow row = null;
            // The int column is compared with the uint id after both are promoted to long; when no
            // row matches, row stays null and is still passed to GetQSPanelSolution.
            row = this.GetQSPanelInfo(modelInfoId, QSPanelProperty.Unknown, 0).FirstOrDefault(item => item != null && item.Field<int>(QSPanelInfoIDColumn) == qsPanelInfoId);
            return this.GetQSPanelSolution(row);
        }

        /// <summary>
        /// This method checks whether the QSPanel with the enclosure type passed as argument is supported or not.
        /// </summary>
        /// <param name="enclosureType">enclosure type instace.</param>
        /// <returns>returns whether the panel is supported or not based on the enclosure type.</returns>
        internal bool IsPanelSupported(EnclosureType enclosureType)
        {
            // Enclosure types other than the three listed are reported as supported without any
            // query.
            bool isPanelSupported = true;

            switch (enclosureType)
            {
                case EnclosureType.QsStyle:
                case EnclosureType.Qs48punchStyle:
                    // The QS styles count as supported only when a default row exists for this
                    // fixed model id, that is, when at least one row passes the project voltage
                    // and amperage filter.
                    isPanelSupported = this.GetDefaultQSPanelInfo(4216u) != null;
                    break;
                case EnclosureType.DINStyleAthenaStyle:
                    // DINStyleAthenaStyle follows the same rule with its own fixed model id.
                    isPanelSupported = this.GetDefaultQSPanelInfo(5103u) != null;
                    break;

                default: 
                    break;
            }

            return isPanelSupported;
        }

        /// <summary>
        /// This method gives the default ModelInfo to be added to the panel by default, based on the enclosure type and the QSPanel Solution
        /// </summary>
        /// <param name="enclosureType">enclosure type of the selected panel</param>
        /// <param name="qsPanelSolution">panel solution instance</param>
        /// <returns>default ModelInfo instance for the given enclosure and panel solution</returns>        
        internal ModelInfo GetDefaultModuleModelInfo(EnclosureType enclosureType, QSPanelSolution qsPanelSolution)
        {
            // Null is returned for enclosure types not listed, or when no available component has
            // the wanted device type.
            ModelInfo newModuleModelInfoToBeAdded = null;
            switch (enclosureType)
            {
                case EnclosureType.QsStyle:
                case EnclosureType.Qs48punchStyle:
                    // Components whose EnclosureDeviceInfo is null never match, because the
                    // null-conditional comparison is false.
                    newModuleModelInfoToBeAdded = qsPanelSolution.AvailableComponents.FirstOrDefault(modelInfo => modelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.ZPQSModule);
                    break;
                case EnclosureType.DINStyleAthenaStyle:
                    newModuleModelInfoToBeAdded = qsPanelSolution.AvailableComponents.FirstOrDefault(modelInfo => modelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.AthenaPowerModule);
                    // The Athena power module must also be allowed in the current project; a
                    // disallowed one is dropped rather than replaced by another candidate.
                    if(!ProductInfoHelper.IsModelInfoAllowedInProject(newModuleModelInfoToBeAdded, Project.Fetch()))
                    {
                        newModuleModelInfoToBeAdded = null;
                    }
                    break;
            }

            return newModuleModelInfoToBeAdded;
        }

        /// <summary>
        /// Returns the control module count based on the enclosure passed
        /// </summary>
        /// <param name="enclosure">passed enclosure to get control module count</param>
        /// <param name="hasControlModule">whether the panel has control modules</param>
        /// <param name="isFeedThrough">whether the panel feed type is feed through</param>
        /// <returns>returns the control module count</returns>
        internal int GetControlModuleCount(Enclosure enclosure, bool hasControlModule, bool isFeedThrough)        
        {
            // DINStyleAthenaStyle reserves 2 slots when there are control modules or the feed is
            // not FeedThrough, else 0; other enclosures reserve 1 only with control modules. For
            // example, a DIN Athena panel without control modules and with a non-feed-through feed
            // still reserves 2, so 3 DIN modules need a capacity of 5.
            return enclosure.ModelInfo?.EnclosureInfo?.EnclosureType == EnclosureType.DINStyleAthenaStyle
                ? (hasControlModule || !isFeedThrough ? MaximumControlModuleCountForDomesticAthenaPanel : 0) 
                : (hasControlModule ? MaximumControlModuleCountForQSPanel : 0);
        }

        #region Public Methods
        /// <summary>
        /// This method returns all the breaker size, panel breaker type and the feed type for the qs panel
        /// </summary>
        /// <param name="modelInfoId">model info id of the qs panel</param>
        /// <returns>llist of BreakerSizeBreakerTypeAndFeedType for the qspanel which is filtered for the voltage in project general settings. </returns>
        public IList<BreakerSizeBreakerTypeAndFeedType> GetBreakerSizeBreakerTypeAndFeedTypeForPanel(uint modelInfoId)
        {
            // Unlike GetQSPanelInfo this query is not cached, so every call reads the database
            // with the project's current voltages and amperages.
            IList<BreakerSizeBreakerTypeAndFeedType> breakerandFeedTypes = new List<BreakerSizeBreakerTypeAndFeedType>();

            System.Data.DataTable breakerAndFeedType = new System.Data.DataTable();
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoDataSetProvider("SEL_QSPanelInfoBreakerSizeBreakerTypeAndFeedType"))
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("INPMODELINFOID", (int)modelInfoId);
                parameters.Add("INPMOSTCMNVOLTAGE", (int)Project.Fetch().MostCommonVoltage);
                parameters.Add("INPALTVOLTAGE", (int)Project.Fetch().AlternateVoltage);
                // The project amperages go to the query as the numeric values from GetValue.
                parameters.Add("INPBREAKERSIZE", Project.Fetch().MostCommonAmperage.GetValue());
                parameters.Add("INPALTAMPEREGE", Project.Fetch().AlternateAmperage.GetValue());
                parameters.Add("IsAllVoltageForDemoMode", Project.IsAllVoltagesSetForDemoMode() ? 1 : 0);
                dbProvider.LoadDataTable(breakerAndFeedType, parameters);
            }

            // Each row passing the IsObsolete < 1 filter becomes one entry, in query order.
            foreach (DataRow row in breakerAndFeedType.Select("IsObsolete < 1"))
            {
                breakerandFeedTypes.Add(this.GetBreakerSizeBreakerTypeAndFeedType(row));
            }

            return breakerandFeedTypes;
        }

        /// <summary>
        /// This method gets the Qs panel information with the passed properties changed.
        /// </summary>
        /// <param name="enclosure">passed enclosure instance for which the changes properties needs to be made.</param>
        /// <param name="propertyChangedArguments">passed properties for which the changes to be made.</param>
        /// <returns>returns qspanel based on the property changed.</returns>
        public QSPanelSolution GetQSPanelSolutionWithNewProperties(Enclosure enclosure, QSPanelPropertyChangeArguments propertyChangedArguments)
        {
            // Each case assigns totalModuleCountOnEnclosure before use; a changed property with no
            // case leaves solutions empty, and the method returns null.
            int totalModuleCountOnEnclosure;
            IEnumerable<QSPanelSolution> solutions = new List<QSPanelSolution>();
            // These counts describe the enclosure as it is now; unlike
            // GetQSPanelSolutionForEnclosure, no pending module is added.
            bool hasControlModules = enclosure.ObservablePanelComponents.Any(childComponent => childComponent.ComponentModelInfo.IsIncludedAsControlModuleInQSPanel());
            int numberOfCurrentDINModules = enclosure.ObservablePanelComponents.Count(childComponent => childComponent.ComponentModelInfo.IsDINModuleForQSPanel());

            switch (propertyChangedArguments.ChangedProperty)
            {
                case QSPanelProperty.BreakerSize:
                    // The new value must be a BreakerSizeBreakerTypeAndFeedType, otherwise this
                    // cast throws InvalidCastException.
                    BreakerSizeBreakerTypeAndFeedType breakerandFeedType = (BreakerSizeBreakerTypeAndFeedType)propertyChangedArguments.NewValueForChangedProperty;
                    bool isFeedThrough = breakerandFeedType.PanelFeedType == PowerPanelFeedType.FeedThrough;
                    // Capacity uses the feed type of the new selection, so switching to
                    // FeedThrough on a DIN Athena panel without control modules drops the
                    // reservation from 2 to 0.
                    totalModuleCountOnEnclosure = numberOfCurrentDINModules + this.GetControlModuleCount(enclosure, hasControlModules, isFeedThrough);

                    // Get all the possible panel solutions.
                    solutions = this.GetPanelSolutions(enclosure, breakerandFeedType.PanelFeedType, hasControlModules)
                        .Where(sol => sol.MaximumModuleCount >= totalModuleCountOnEnclosure
                            && sol.PanelBreakerType == breakerandFeedType.PanelBreakerType
                            && sol.FeedType == breakerandFeedType.PanelFeedType
                            && sol.BreakerSize == breakerandFeedType.BreakerSize.GetValue());
                    break;
                case QSPanelProperty.PanelSize:
                    // The new value must be a PowerPanelSize for this cast to succeed.
                    PowerPanelSize newPowerPanelSize = (PowerPanelSize)propertyChangedArguments.NewValueForChangedProperty;
                    // The control reservation here depends on whether the current panel type is
                    // All and on the current feed type, not on the modules actually fitted.
                    totalModuleCountOnEnclosure = numberOfCurrentDINModules + this.GetControlModuleCount(enclosure, enclosure.QSPanelSolution.PanelType == AthenaDinPanelType.All, enclosure.QSPanelSolution.FeedType == PowerPanelFeedType.FeedThrough);

                    // Get all the possible panel solutions.
                    solutions = this.GetPanelSolutions(enclosure, enclosure.QSPanelSolution.FeedType, hasControlModules)
                        .Where(sol => sol.MaximumModuleCount >= totalModuleCountOnEnclosure
                            && sol.PanelSize == newPowerPanelSize);

                    // As a result of panel size change, check whether modules need to be replaced because of control module availability.
                    if (hasControlModules)
                    {
                        // Control modules force panel type All; otherwise the current panel type
                        // is kept whenever any solution of the new size offers it.
                        solutions = solutions.Where(sol => sol.PanelType == AthenaDinPanelType.All);
                    }
                    else if (solutions.Any(sol => sol.PanelType == enclosure.QSPanelSolution.PanelType))
                    {
                        solutions = solutions.Where(sol => sol.PanelType == enclosure.QSPanelSolution.PanelType);
                    }

                    break;

                case QSPanelProperty.PanelType:
                    // The new value must be an AthenaDinPanelType for this cast to succeed.
                    AthenaDinPanelType newAthenaDinPanelType = (AthenaDinPanelType)propertyChangedArguments.NewValueForChangedProperty;

                    // panel type changes only if the number of control modules is <= 1
                    bool shouldSelectCanExecute = true;
                    // Leaving type All is allowed only while at most one control module is fitted;
                    // otherwise solutions stays empty and null is returned.
                    if (enclosure.QSPanelSolution.PanelType == AthenaDinPanelType.All)
                    {
                        shouldSelectCanExecute = enclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsIncludedAsControlModuleInQSPanel()) <= 1;
                    }

                    if (shouldSelectCanExecute)
                    {
                        // The reservation comes from the new type: hasControlModule is true only
                        // for All, and isFeedThrough is true for every type except PowerOnly. On a
                        // DIN Athena panel this gives 2 for PowerOnly, 2 for All and 0 for
                        // ControlOnly.
                        totalModuleCountOnEnclosure = numberOfCurrentDINModules + this.GetControlModuleCount(enclosure, newAthenaDinPanelType == AthenaDinPanelType.All, newAthenaDinPanelType != AthenaDinPanelType.PowerOnly);
                        // Sizes are limited by GetPanelSizesForPanelType; for example, PowerOnly
                        // allows only Medium.
                        var validPanelSizes = this.GetPanelSizesForPanelType(newAthenaDinPanelType);

                        solutions = this.GetPanelSolutions(enclosure, enclosure.QSPanelSolution.FeedType, hasControlModules)
                            .Where(sol => sol.MaximumModuleCount >= totalModuleCountOnEnclosure
                                && sol.PanelType == newAthenaDinPanelType
                                && validPanelSizes.Contains(sol.PanelSize));

                        // we should prefer current configuration if it is matching
                        if (solutions.Any(sol => sol.PanelSize == enclosure.QSPanelSolution.PanelSize))
                        {
                            // The current size is kept when possible, so a type change alone does
                            // not resize the panel.
                            solutions = solutions.Where(sol => sol.PanelSize == enclosure.QSPanelSolution.PanelSize);
                        }
                    }

                    break;
            }

            // Among the remaining candidates the one with the lowest PanelSize enum value is
            // returned, or null if none remain.
            return solutions.OrderBy(sol => sol.PanelSize).FirstOrDefault();
        }

        /// <summary>
        /// This method gets the default Qs panel information based on the project general settings.
        /// </summary>
        /// <param name="modelInfoId">model info id to be added.</param>
        /// <returns>returns the Qs panel information. </returns>
        public QSPanelSolution GetDefaultQSPanelSolution(uint modelInfoId)
        {
            // The default row must exist, because the next line reads from it; IsPanelSupported
            // makes the same null test for its model ids.
            var qsPanelInfoRow = this.GetDefaultQSPanelInfo(modelInfoId);
            VoltageTypes supportedVoltage = this.GetSupportedVoltageFromVoltageList(qsPanelInfoRow);

            QSPanelSolution defaultQsPanelSolution = this.GetQSPanelSolution(qsPanelInfoRow);
            // ModelInfoId and SupportedVoltage are set after construction, so the solution carries
            // the requesting model id and the voltage matched to project settings.
            defaultQsPanelSolution.ModelInfoId = modelInfoId;
            defaultQsPanelSolution.SupportedVoltage = (int)supportedVoltage;
            return defaultQsPanelSolution;
        }

        /// <summary>
        /// Gets the Panel solutions based on the enclosure passed for attributes like breaker size, panel size and feed type 
        /// </summary>
        /// <param name="enclosure">enclosure that was passed</param>
        /// <param name="modelInfoToAdd">the newly added model info to the panel</param>
        /// <returns>returns the QSPanelSolution instance based on the enclosure passed.</returns>
        public QSPanelSolution GetQSPanelSolutionForEnclosure(Enclosure enclosure, ModelInfo modelInfoToAdd = null)
        {
            QSPanelSolution solution = null;
            // Without a current solution there is nothing to compare against, so null is returned.
            if (enclosure.QSPanelSolution != null)
            {
                int numberOfControlModules = enclosure.ObservablePanelComponents.Count(childComponent => childComponent.ComponentModelInfo.IsIncludedAsControlModuleInQSPanel());
                // A pending modelInfoToAdd counts as a control module or a DIN module when it is
                // one, so capacity is checked for the enclosure as it will be after the addition.
                var hasControlModules = (numberOfControlModules + (modelInfoToAdd != null && modelInfoToAdd.IsIncludedAsControlModuleInQSPanel() ? 1 : 0)) > 0;

                int numberOfDINModules = enclosure.ObservablePanelComponents.Count(childComponent => childComponent.ComponentModelInfo.IsDINModuleForQSPanel());
                var numberOfDINModulesRequired = numberOfDINModules + (modelInfoToAdd != null && modelInfoToAdd.IsDINModuleForQSPanel() ? 1 : 0);

                var isFeedThrough = enclosure.QSPanelSolution.FeedType == PowerPanelFeedType.FeedThrough;

                // Example: 3 DIN modules plus an added DIN module on a non-feed-through DIN Athena
                // panel without control modules gives 4 + 2 = 6, so only solutions with a
                // MaximumModuleCount of at least 6 remain.
                var totalModulCountOnEnclosure = numberOfDINModulesRequired + this.GetControlModuleCount(enclosure, hasControlModules, isFeedThrough);

                // The current feed type is passed on, and only capacity is filtered here before
                // the domestic or international rules apply.
                var availableSolutions = this.GetPanelSolutions(enclosure, enclosure.QSPanelSolution.FeedType, hasControlModules).Where(sol => sol.MaximumModuleCount >= totalModulCountOnEnclosure);
                // 120V QS DIN rail panels use soft preferences that keep as much of the current
                // configuration as possible; all other panels require an exact breaker and feed
                // match.
                availableSolutions = enclosure.Is120VQSDinRailPanel
                    ? GetDomesticPanelSolution(availableSolutions, enclosure, hasControlModules)
                    : GetInternationalPanelSolution(availableSolutions, enclosure);

                // The first surviving solution wins: query order on the domestic path, lowest
                // PanelSize on the international path.
                solution = availableSolutions.FirstOrDefault();
            }

            return solution;
        }

        /// <summary>
        /// Keeps only solutions whose breaker type, feed type and breaker size equal the current
        /// ones, ordered by PanelSize so the first pick has the lowest size value; if none match,
        /// the result is empty and the enclosure gets a null solution.
        /// </summary>
        private static IEnumerable<QSPanelSolution> GetInternationalPanelSolution(IEnumerable<QSPanelSolution> availableSolutions, Enclosure enclosure)
        {
            return availableSolutions.OrderBy(sol => sol.PanelSize)
                .Where(sol => sol.PanelBreakerType == enclosure.QSPanelSolution.PanelBreakerType
                           && sol.FeedType == enclosure.QSPanelSolution.FeedType
                           && sol.BreakerSize == enclosure.QSPanelSolution.BreakerSize);
        }

        /// <summary>
        /// Narrows candidates in a fixed priority: panel type, panel size, breaker type, feed type,
        /// breaker size. Apart from the control-module rule, each step applies only if it leaves at
        /// least one candidate, so an earlier preference is never given up for a later one.
        /// </summary>
        private static IEnumerable<QSPanelSolution> GetDomesticPanelSolution(IEnumerable<QSPanelSolution> availableSolutions, Enclosure enclosure, bool hasControlModules)
        {
            // we can only use solutions which are compatible with control modules
            if (hasControlModules)
            {
                // This restriction always applies, even if it leaves no candidates.
                availableSolutions = availableSolutions.Where(sol => sol.PanelType == AthenaDinPanelType.All);
            }
            else if (availableSolutions.Any(sol => sol.PanelType == enclosure.QSPanelSolution.PanelType))
            {
                // since modules can be add or removed dynamically, we should keep the same panel solution as much as possible!
                availableSolutions = availableSolutions.Where(sol => sol.PanelType == enclosure.QSPanelSolution.PanelType);
            }

            // we should keep the same panel size as much as possible!
            var sameSizeSolutions = availableSolutions.Where(sol => sol.PanelSize == enclosure.QSPanelSolution.PanelSize);
            // The filters are deferred, so each Any() re-enumerates the chain built so far over
            // the in-memory list from GetPanelSolutions.
            if (sameSizeSolutions.Any())
            {
                availableSolutions = sameSizeSolutions;
            }

            // we should keep the same breaker type as much possible
            var sameBreakerTypeSolutions = availableSolutions.Where(sol => sol.PanelBreakerType == enclosure.QSPanelSolution.PanelBreakerType);
            if (sameBreakerTypeSolutions.Any())
            {
                availableSolutions = sameBreakerTypeSolutions;
            }

            // we should keep the same feed type as much possible
            var sameFeedTypeSolutions = availableSolutions.Where(sol => sol.FeedType == enclosure.QSPanelSolution.FeedType);
            if (sameFeedTypeSolutions.Any())
            {
                availableSolutions = sameFeedTypeSolutions;
            }

            // we should keep the same breaker size as much possible
            var sameBreakerSizeSolutions = availableSolutions.Where(sol => sol.BreakerSize == enclosure.QSPanelSolution.BreakerSize);
            if (sameBreakerSizeSolutions.Any())
            {
                availableSolutions = sameBreakerSizeSolutions;
            }

            // Example: with Small and Medium candidates and a current size of Medium, only the
            // Medium ones stay; if none of those share the current breaker type, that step is
            // skipped and all Medium candidates go on to the feed-type step.
            return availableSolutions;
        }

        /// <summary>
        /// This method verifies if the added components can be executed or not.
        /// </summary>
        /// <param name="SelectedPanel">selected enclosure object</param>
        public void VerifyIfComponentsCanBeAdded(Enclosure SelectedPanel)
        {
            // Each compatible entry's CanComponentBeEnabled is recomputed from the enclosure's
            // CanExecuteAddNewComponent for that entry's model.
            foreach (PanelPositionTypeCompatibleModelInfo item in SelectedPanel.QSPanelSolution.PositionTypeAndCompatibleComponent)
            {
                item.CanComponentBeEnabled = SelectedPanel.CanExecuteAddNewComponent(item.ModelInfo);
            }
        }

        /// <summary>
        /// List out the possible Size for a given Panel Type
        /// </summary>
        /// <param name="panelType">Panel Type</param>
        /// <returns>Possible Panel Sizes</returns>
        public IEnumerable<PowerPanelSize> GetPanelSizesForPanelType(AthenaDinPanelType panelType)
        {
            // Mirrors GetPanelTypesForPanelSize, where each size lists every type that allows it,
            // so edits must keep both tables in step; an unlisted type gives an empty list, so the
            // PanelType case finds no solution.
            IList<PowerPanelSize> validSizes
             = new List<PowerPanelSize>();
            switch (panelType)
            {
                case AthenaDinPanelType.PowerOnly:
                    validSizes.Add(PowerPanelSize.Medium);
                    break;
                case AthenaDinPanelType.All:
                    validSizes.Add(PowerPanelSize.Small);
                    validSizes.Add(PowerPanelSize.Medium);
                    break;
                case AthenaDinPanelType.ControlOnly:
                    validSizes.Add(PowerPanelSize.Large);
                    validSizes.Add(PowerPanelSize.Small);
                    validSizes.Add(PowerPanelSize.Medium);
                    break;
            }
            return validSizes;
        }

        /// <summary>
        /// List out the possible Types for a given Panel Size
        /// </summary>
        /// <param name="panelSize">Panel Size</param>
        /// <returns>Possible Panel Types</returns>
        public IEnumerable<AthenaDinPanelType> GetPanelTypesForPanelSize(PowerPanelSize panelSize)
        {
            // Inverse of GetPanelSizesForPanelType; an unlisted size yields an empty list.
            IList<AthenaDinPanelType> validType
                 = new List<AthenaDinPanelType>();
            switch (panelSize)
            {
                case PowerPanelSize.Large:
                    validType.Add(AthenaDinPanelType.ControlOnly);
                    break;
                case PowerPanelSize.Small:
                    validType.Add(AthenaDinPanelType.All);
                    validType.Add(AthenaDinPanelType.ControlOnly);
                    break;
                case PowerPanelSize.Medium:
                    validType.Add(AthenaDinPanelType.PowerOnly);
                    validType.Add(AthenaDinPanelType.All);
                    validType.Add(AthenaDinPanelType.ControlOnly);
                    break;
            }
            return validType;
        }
        #endregion

    }

    #endregion
}
