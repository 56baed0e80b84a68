/*
 * Matches an LED classic fixture's option set against a catalogue of fixture rows, loaded once per
 * instance from the model database. Each row carries eight integer option ids plus a voltage-list
 * id and a colour-combination-list id, and voltages are narrowed to those the project offers. For
 * a changed option, the rows that admit it are filtered, each list id is resolved to its nearest
 * voltage and colour combination, and the row with the smallest Euclidean distance over all option
 * ids wins. The differences from the current options are then reported or turned into a solution.
 * Exact variants are found by a column-sum prefilter followed by per-option equality, and the row
 * set, column map, voltage lists and default solution are cached lazily on the singleton instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Single shared instance whose lazily filled caches back every lookup; the private constructor
    /// leaves creation to the Singleton base.
    /// </summary>
    public class LedClassicFixtureCalculator : Singleton<LedClassicFixtureCalculator>
    {
        private LedClassicFixtureCalculator() { }

        //Key is listId
        internal Dictionary<uint, List<VoltageTypes>> ProjectBaseVoltageTypeList
        {
            get
            {
                // Built on first read and then kept: each voltage list holds only the catalogue
                // voltages the project also offers, in catalogue order and without duplicates, as
                // Intersect gives. A list can end up empty, which is why loading drops rows whose
                // list has no project voltage. The cache is not refreshed if the project's
                // voltages change later.
                projectBasedVoltageTypeList ??= ModelInfoController.GetController().VoltageInfos
                        .ToDictionary(pair => pair.Key, pair => pair.Value.Intersect(Project.Fetch().GetAvailableVoltages()).ToList());
                return projectBasedVoltageTypeList;
            }
        }

        internal ReadOnlyCollection<DataRow> LedClassicFixtureInfoDataRows
        {
            get
            {
                // Loading is deferred to first use, and LoadLedClassicFixtureInfos reads
                // ProjectBaseVoltageTypeList and the column map, so both are built along the way
                // if they are still empty.
                if (ledClassicFixtureInfoDataRows == null)
                {
                    LoadLedClassicFixtureInfos();
                }
                return ledClassicFixtureInfoDataRows;
            }
        }

        private Dictionary<LedClassicFixtureDimensionType, string> FixtureDimensionToColumnNameMap
        {
            get
            {
                // Holds only the eight options stored directly as integer columns. Voltage and the
                // two finishes are absent because rows store list ids for them, so callers route
                // those three through their own branches before indexing this map.
                if (fixtureDimensionToColumnNameMap == null)
                {
                    FillFixtureDimensionTypeToColumnNameMap();
                }
                return fixtureDimensionToColumnNameMap;
            }
        }

        /// <summary>
        /// Result of a match: the chosen catalogue row together with the colour combination and
        /// voltage picked from that row's lists, since the row itself holds only list ids.
        /// </summary>
        struct FixtureCombination
        {
            /// <summary>
            /// FixtureDataRow
            /// </summary>
            public DataRow FixtureDataRow;

            /// <summary>
            /// ColorCombination
            /// </summary>
            public FixtureColorCombination ColorCombination;

            /// <summary>
            /// VoltageType
            /// </summary>
            public VoltageTypes VoltageType;

            /// <summary>
            /// FixtureCombination
            /// </summary>
            public FixtureCombination(DataRow fixtureDataRow, FixtureColorCombination colorCombination, VoltageTypes voltageTypes)
            {
                FixtureDataRow = fixtureDataRow;
                ColorCombination = colorCombination;
                VoltageType = voltageTypes;
            }
        }

        #region Public Methods

        /// <summary>
        /// Returns the read only collection of LedClassicFixtureDimension
        /// </summary>
        /// <param name="changedValue"></param>
        /// <param name="ledClassicFixture"></param>
        /// <returns></returns>
        internal ReadOnlyCollection<LedClassicFixtureDimension> GetListOfPropertiesNeedToBeChanged(LedClassicFixtureDimension changedValue,
                                                                                                        LedClassicFixture ledClassicFixture)
        {
            // Only rows that admit the new value take part, so the winner carries it for integer
            // options and lists it in its voltage or colour list.
            IEnumerable<DataRow> filteredFixtureInfos = GetFilteredLedFixtureInfos(changedValue);
            Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties = ExportFixtureData(ledClassicFixture);
            // The changed option overrides the current one before matching, so distances are
            // measured against the requested state and the diff below omits options the winner
            // already matches.
            fixtureProperties[changedValue.GetDimensionType()] = changedValue.ID;
            FixtureCombination bestPossibleMatch = GetBestPossibleMatchForChangedDimension(fixtureProperties, filteredFixtureInfos);
            // Returns every option whose value in the best match differs from the requested state;
            // an empty collection means the change needs nothing else.
            return GetChangingProperties(bestPossibleMatch, fixtureProperties);
        }

        /// <summary>
        /// IsAllowed
        /// </summary>
        /// <param name="changedValue"></param>
        /// <param name="ledClassicFixture"></param>
        /// <returns></returns>
        internal bool IsAllowed(LedClassicFixtureDimension changedValue, LedClassicFixture ledClassicFixture)
        {
            // True only when some catalogue row equals the current options with the change
            // applied, including a supported project voltage and an exact colour combination.
            return GetCloneDataRow(changedValue, ledClassicFixture) != null;
        }

        /// <summary>
        /// Get ClonedLedClassicFixtureSolution
        /// </summary>
        /// <param name="changedValue"></param>
        /// <param name="ledClassicFixture"></param>
        /// <returns>LedClassicFixtureSolution</returns>
        internal LedClassicFixtureSolution GetClonedLedClassicFixtureSolution(LedClassicFixtureDimension changedValue,
                                                                                    LedClassicFixture ledClassicFixture)
        {
            LedClassicFixtureInfo ledClassicFixtureInfo = ledClassicFixture.LedClassicFixtureInfo;
            // Starts from the fixture's current finishes and voltage; among these three, only the
            // changed one is replaced.
            int chassisFinishId = ((LedClassicFixtureDimension)ledClassicFixture.ChassisFinish).ID;
            int shellFinishID = ((LedClassicFixtureDimension)ledClassicFixture.ShellFinish).ID;
            int voltageId = ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureVoltage).ID;
            switch (changedValue.GetDimensionType())
            {
                case LedClassicFixtureDimensionType.ChassisFinish:
                    chassisFinishId = changedValue.ID;
                    break;
                case LedClassicFixtureDimensionType.ShellFinish:
                    shellFinishID = changedValue.ID;
                    break;
                case LedClassicFixtureDimensionType.Voltage:
                    voltageId = changedValue.ID;
                    break;
                default:
                    // Any other option selects a different catalogue row, so the exact clone row
                    // is fetched while the colour and voltage ids stay as they were. IsAllowed
                    // performs that same clone lookup and reports whether such a row exists.
                    ledClassicFixtureInfo = LedClassicFixtureInfo.Fetch(GetCloneDataRow(changedValue, ledClassicFixture));
                    break;
            }
            FixtureColorCombination fixturecolorCombination = FixtureColorCombination.CreateNew(chassisFinishId, shellFinishID);
            return new LedClassicFixtureSolution(ledClassicFixtureInfo, fixturecolorCombination, (VoltageTypes)voltageId);
        }

        /// <summary>
        /// GetMatchingLedClassicFixtureSolution
        /// </summary>
        /// <param name="ledClassicFixtureDimension"></param>
        /// <param name="ledClassicFixture"></param>
        /// <returns>LedClassicFixtureSolution</returns>
        internal LedClassicFixtureSolution GetMatchingLedClassicFixtureSolution(LedClassicFixtureDimension ledClassicFixtureDimension,
                                                                                    LedClassicFixture ledClassicFixture)
        {
            // Uses the same filter, override and nearest-match steps as
            // GetListOfPropertiesNeedToBeChanged, but returns the winner as a full solution
            // instead of a diff.
            IEnumerable<DataRow> filteredFixtureInfos = GetFilteredLedFixtureInfos(ledClassicFixtureDimension);
            Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties = ExportFixtureData(ledClassicFixture);
            fixtureProperties[ledClassicFixtureDimension.GetDimensionType()] = ledClassicFixtureDimension.ID;
            FixtureCombination bestPossibleMatch = GetBestPossibleMatchForChangedDimension(fixtureProperties, filteredFixtureInfos);
            return CreateLedClassicFixtureSolution(bestPossibleMatch);
        }

        /// <summary>
        /// GetDefaultLedClassicFixtureSolution
        /// </summary>
        /// <returns>LedClassicFixtureSolution</returns>
        internal LedClassicFixtureSolution GetDefaultLedClassicFixtureSolution()
        {
            // Computed once per instance from the project's most common voltage at that moment, so
            // a later change of that voltage is not seen here.
            if (defaultLedClassicFixtureSoltution == null)
            {
                // All loaded rows are candidates, since no option is being changed.
                IEnumerable<DataRow> filteredFixtureInfos = LedClassicFixtureInfoDataRows;
                Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties = GetDefaultFixtureProperties();
                FixtureCombination bestPossibleMatch = GetBestPossibleMatchForChangedDimension(fixtureProperties, filteredFixtureInfos);
                defaultLedClassicFixtureSoltution = CreateLedClassicFixtureSolution(bestPossibleMatch);
            }
            return defaultLedClassicFixtureSoltution;
        }

        /// <summary>
        /// Returns the readonly collection of CertificateInfo
        /// </summary>
        /// <returns></returns>
        internal ReadOnlyCollection<CertificateInfo> GetAvailableCertificateInfo()
        {
            List<CertificateInfo> availCertificateInfos = new List<CertificateInfo>();
            // The stored procedure can return repeated certificate ids; each one is fetched and
            // added only once.
            using (IDBProvider sqlDb = DataAccessManager.NewModelInfoProvider("sel_AvailLedClasicFixtureCerti", true))
            {
                IBelridorDataReader dataReader = sqlDb.ExecuteReader();
                while (dataReader.Read())
                {
                    CertificateInfo certificateInfo = CertificateInfo.Fetch(dataReader.GetNotNullUInt32("CertificateInfoId"));
                    // List.Contains relies on CertificateInfo equality and scans linearly, which
                    // keeps the results in first-seen order.
                    if (!availCertificateInfos.Contains(certificateInfo))
                    {
                        availCertificateInfos.Add(certificateInfo);
                    }
                }
            }
            return availCertificateInfos.AsReadOnly();
        }

        #endregion

        /// <summary>
        /// Resets the state.
        /// </summary>
        internal static void Reset()
        {
            // Delegates to the Singleton base cleanup; all caches of this class are instance
            // fields.
            Singleton<LedClassicFixtureCalculator>.Cleanup();
        }

        #region private Methods

        /// <summary>
        /// Returns the fixture properties in a dictionary
        /// </summary>
        /// <param name="ledClassicFixture"></param>
        /// <returns>Dictionary<LedClassicFixtureDimensionType, int></returns>
        private static Dictionary<LedClassicFixtureDimensionType, int> ExportFixtureData(LedClassicFixture ledClassicFixture)
        {
            // Eleven entries, one per option type. Voltage and finishes come from the fixture
            // itself, while the rest come from its catalogue info. Every consumer indexes this
            // dictionary by Voltage, ChassisFinishColor and ShellFinishColor, so those keys must
            // stay present.
            return new Dictionary<LedClassicFixtureDimensionType, int>()
                {
                    { LedClassicFixtureDimensionType.Family, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.Family).ID },
                    { LedClassicFixtureDimensionType.FixtureType, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.FixtureType).ID },
                    { LedClassicFixtureDimensionType.LightOrientation, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.LightOrientation).ID },
                    { LedClassicFixtureDimensionType.Length, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.Length).ID },
                    { LedClassicFixtureDimensionType.NumberOfLamps, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.NumberOfLamps).ID },
                    { LedClassicFixtureDimensionType.LampTypes, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.LampType).ID },
                    { LedClassicFixtureDimensionType.Voltage, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureVoltage).ID },
                    { LedClassicFixtureDimensionType.Suspension, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.Suspension).ID },
                    { LedClassicFixtureDimensionType.ControlOption, ((LedClassicFixtureDimension)ledClassicFixture.LedClassicFixtureInfo.ControlOption).ID },
                    { LedClassicFixtureDimensionType.ChassisFinish, ((LedClassicFixtureDimension)ledClassicFixture.ChassisFinish).ID },
                    { LedClassicFixtureDimensionType.ShellFinish, ((LedClassicFixtureDimension)ledClassicFixture.ShellFinish).ID },
                };
        }

        /// <summary>
        /// Returns the default fixture properties in a dictionary
        /// </summary>
        /// <returns></returns>
        private Dictionary<LedClassicFixtureDimensionType, int> GetDefaultFixtureProperties()
        {
            Dictionary<LedClassicFixtureDimensionType, int> defaultProperties = null;
            // Any most common voltage other than V120 uses the 277 defaults.
            if (Project.Fetch().MostCommonVoltage == VoltageTypes.OneHundredTwentyVolts)
            {
                defaultProperties = LedClassicFixtureConstants.Default120LedClassicFixture;
            }
            else
            {
                defaultProperties = LedClassicFixtureConstants.Default277LedClassicFixture;
            }
            return defaultProperties;
        }

        /// <summary>
        /// Returns the changing properties list
        /// </summary>
        /// <param name="fixtureCombination"></param>
        /// <param name="originalFixturePropeties"></param>
        /// <returns></returns>
        private ReadOnlyCollection<LedClassicFixtureDimension> GetChangingProperties(FixtureCombination fixtureCombination, Dictionary<LedClassicFixtureDimensionType, int> originalFixturePropeties)
        {
            List<LedClassicFixtureDimension> changingPropertiesList = new List<LedClassicFixtureDimension>();
            DataRow fixtureDataRow = fixtureCombination.FixtureDataRow;
            // Walks the requested options and reports those the match sets differently. Voltage
            // and finishes are compared with the values resolved from the match's lists, the
            // others with the row's column.
            foreach (KeyValuePair<LedClassicFixtureDimensionType, int> pair in originalFixturePropeties)
            {
                int fixtureValue;
                LedClassicFixtureDimensionType dimType = pair.Key;
                switch (dimType)
                {
                    case LedClassicFixtureDimensionType.Voltage:
                        fixtureValue = (int)fixtureCombination.VoltageType;
                        break;
                    case LedClassicFixtureDimensionType.ShellFinish:
                        fixtureValue = fixtureCombination.ColorCombination.ShellFinishId;
                        break;
                    case LedClassicFixtureDimensionType.ChassisFinish:
                        fixtureValue = fixtureCombination.ColorCombination.ChassisFinishId;
                        break;
                    default:
                        fixtureValue = fixtureDataRow.Field<int>(FixtureDimensionToColumnNameMap[dimType]);
                        break;
                }
                int originalValue = pair.Value;
                if (fixtureValue != originalValue)
                {
                    // Each differing option becomes a dimension instance built from the match's
                    // value, so callers get the value to apply. Example: requested Length 4
                    // against a match with LENGTHID 6 adds a Length dimension with id 6.
                    LedClassicFixtureDimension dimension = dimType.GetLedClassicFixtureDimensionTypeInstance(fixtureValue);
                    changingPropertiesList.Add(dimension);
                }
            }
            return changingPropertiesList.AsReadOnly();
        }

        /// <summary>
        /// Returns the best posible match for the changed value as a run-time calculation
        /// </summary>
        /// <param name="fixtureProperties"></param>
        /// <returns></returns>
        private FixtureCombination GetBestPossibleMatchForChangedDimension(Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties,
                                                                                IEnumerable<DataRow> filteredFixtureInfos)
        {
            // The strict comparison below keeps the first row reached among equal distances, so
            // row order decides ties.
            double minDistance = double.MaxValue;
            DataRow matchingFixtureInfo = null;
            VoltageTypes originalVoltageType = (VoltageTypes)fixtureProperties[LedClassicFixtureDimensionType.Voltage];
            FixtureColorCombination origialcolorCombination = GetColorCombination(fixtureProperties);
            // Distinct list ids are resolved once each, so the nearest voltage and colour
            // combination per list are looked up by id instead of being recomputed for every row.
            // filteredFixtureInfos is a deferred query and is enumerated again by each Select and
            // by ToList.
            IEnumerable<uint> listVoltageIds = filteredFixtureInfos.Select(row => row.Field<uint>("VOLTAGELISTID")).Distinct();
            IEnumerable<uint> listColorCombIds = filteredFixtureInfos.Select(row => row.Field<uint>("COLORCOMBINATIONLISTID")).Distinct();
            Dictionary<uint, FixtureColorCombination> bestPossibleColorCombinationMap = BestPossibleColorCombinationMapping(origialcolorCombination, listColorCombIds);
            Dictionary<uint, VoltageTypes> bestPossibleVoltageType = GetBestPossibleVoltageMapping(originalVoltageType, listVoltageIds);
            // Distance is Euclidean over raw ids: each option adds the square of its id
            // difference, with voltage and finishes taken from the row's resolved list values.
            // Example: Length 4 requested versus 6 and one finish off by 1 gives sqrt(4 + 1) ≈
            // 2.24. Ids are compared as numbers, so nearness follows id order.
            filteredFixtureInfos.ToList().ForEach(fixtureInfo =>
            {
                double distance = 0;
                foreach (LedClassicFixtureDimensionType dimType in fixtureProperties.Keys)
                {
                    switch (dimType)
                    {
                        case LedClassicFixtureDimensionType.Voltage:
                            distance += Math.Pow((int)bestPossibleVoltageType[fixtureInfo.Field<uint>("VOLTAGELISTID")] - fixtureProperties[dimType], 2);
                            break;
                        case LedClassicFixtureDimensionType.ChassisFinish:
                            distance += Math.Pow(bestPossibleColorCombinationMap[fixtureInfo.Field<uint>("COLORCOMBINATIONLISTID")].ChassisFinishId - fixtureProperties[dimType], 2);
                            break;
                        case LedClassicFixtureDimensionType.ShellFinish:
                            distance += Math.Pow(bestPossibleColorCombinationMap[fixtureInfo.Field<uint>("COLORCOMBINATIONLISTID")].ShellFinishId - fixtureProperties[dimType], 2);
                            break;
                        default:
                            distance += Math.Pow(fixtureInfo.Field<int>(FixtureDimensionToColumnNameMap[dimType]) - fixtureProperties[dimType], 2);
                            break;
                    }
                }
                distance = Math.Sqrt(distance);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    matchingFixtureInfo = fixtureInfo;
                }
            });
            // Needs at least one candidate row; with none, matchingFixtureInfo is still null here.
            // The returned colour and voltage are the ones resolved for the winner's lists, not
            // necessarily the requested ones.
            origialcolorCombination = bestPossibleColorCombinationMap[matchingFixtureInfo.Field<uint>("COLORCOMBINATIONLISTID")];
            originalVoltageType = bestPossibleVoltageType[matchingFixtureInfo.Field<uint>("VOLTAGELISTID")];
            return new FixtureCombination(matchingFixtureInfo, origialcolorCombination, originalVoltageType);
        }

        private void LoadLedClassicFixtureInfos()
        {
            if (ledClassicFixtureInfoDataRows == null)
            {
                // Column types must match the reads elsewhere: Field<int> for the option columns
                // and SumOfColumns, and Field<uint> for the two list ids and ModelInfoId.
                DataTable fixtureTable = new DataTable();
                fixtureTable.Columns.Add("LEDCLASSICFIXTUREINFOID", typeof(int));
                fixtureTable.Columns.Add("FAMILYID", typeof(int));
                fixtureTable.Columns.Add("FIXTURETYPEID", typeof(int));
                fixtureTable.Columns.Add("LIGHTORIENTATIONID", typeof(int));
                fixtureTable.Columns.Add("LENGTHID", typeof(int));
                fixtureTable.Columns.Add("NUMBEROFLAMPSID", typeof(int));
                fixtureTable.Columns.Add("LAMPTYPESID", typeof(int));
                fixtureTable.Columns.Add("VOLTAGELISTID", typeof(uint));
                fixtureTable.Columns.Add("SUSPENSIONID", typeof(int));
                fixtureTable.Columns.Add("CONTROLOPTIONID", typeof(int));
                fixtureTable.Columns.Add("COLORCOMBINATIONLISTID", typeof(uint));
                fixtureTable.Columns.Add("ModelInfoId", typeof(uint));
                // Computed column that adds the eight integer option columns. It is compared with
                // the sum built in GetCloneDataRow to rule out most rows before per-option checks.
                // Building the expression reads FixtureDimensionToColumnNameMap, which fills that
                // map if needed.
                fixtureTable.Columns.Add("SumOfColumns", typeof(int), GetExpressionForAdditionOfColumns());
                using (IDBProvider modelInfoDBProvider = DataAccessManager.NewModelInfoDataSetProvider("sel_LedClassicFixtureInfoAll"))
                {
                    modelInfoDBProvider.LoadDataTable(fixtureTable);
                }
                // Voltage lists left with no project voltage are excluded, so every kept row has
                // at least one selectable voltage and a list id that is present in
                // ProjectBaseVoltageTypeList.
                List<uint> projectBaseVoltageListIds = (from pair in ProjectBaseVoltageTypeList
                                                        where pair.Value.Count() > 0
                                                        select pair.Key).ToList();
                ledClassicFixtureInfoDataRows = (from dataRow in fixtureTable.AsEnumerable()
                                                 where projectBaseVoltageListIds.Contains(dataRow.Field<uint>("VOLTAGELISTID"))
                                                 select dataRow).ToList().AsReadOnly();
            }
        }

        private string GetExpressionForAdditionOfColumns()
        {
            // Produces FAMILYID+FIXTURETYPEID+…+CONTROLOPTIONID in the map's insertion order; the
            // order does not affect the sum.
            return string.Join("+", FixtureDimensionToColumnNameMap.Values.ToArray());
        }

        private bool IsClone(DataRow fixtureInfo, Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties, int sum)
        {
            // Sum equality is necessary but not sufficient for an exact match, so it only
            // short-circuits, and the loop stops at the first failed check. Example: requested ids
            // summing to 20 reject every row whose SumOfColumns is not 20 without reading
            // individual columns.
            bool isClone = fixtureInfo.Field<int>("SumOfColumns") == sum;
            foreach (LedClassicFixtureDimensionType dimType in fixtureProperties.Keys)
            {
                if (!isClone)
                {
                    break;
                }
                switch (dimType)
                {
                    case LedClassicFixtureDimensionType.Voltage:
                        // The voltage only needs to appear among the row's project voltages, since
                        // a row offers a list rather than a single value.
                        isClone = IsFixturesInfoSupportsVoltage(fixtureInfo, fixtureProperties[dimType]);
                        break;

                    case LedClassicFixtureDimensionType.ChassisFinish:
                    case LedClassicFixtureDimensionType.ShellFinish:
                        //Both dimensions are validated later
                        continue;

                    default:
                        isClone = fixtureInfo.Field<int>(FixtureDimensionToColumnNameMap[dimType]) == fixtureProperties[dimType];
                        break;
                }
            }
            if (isClone)
            {
                // The requested chassis and shell pair must appear as a whole in the row's
                // combination list, compared with FixtureColorCombination equality.
                isClone = IsColorCombinationSupported(fixtureInfo, GetColorCombination(fixtureProperties));
            }
            return isClone;
        }

        /// <summary>
        /// Filters the Fixture Infos
        /// </summary>
        /// <param name="dimValue"></param>
        /// <param name="sum"></param>
        /// <returns></returns>
        private IEnumerable<DataRow> GetFilteredLedFixtureInfos(LedClassicFixtureDimension dimValue,
                                                                    int sum)
        {
            // Keeps rows holding the given id in that option's column and the given column sum.
            // Only integer options fit here, because voltage and finishes have no map entry and
            // the indexer would throw for them.
            string columnName = FixtureDimensionToColumnNameMap[dimValue.GetDimensionType()];
            return from info in LedClassicFixtureInfoDataRows
                   where info.Field<int>(columnName) == dimValue.ID &&
                            info.Field<int>("SumOfColumns") == sum
                   select info;
        }

        /// <summary>
        /// Filters the Fixture Infos
        /// </summary>
        /// <param name="dimValue"></param>
        /// <returns></returns>
        private IEnumerable<DataRow> GetFilteredLedFixtureInfos(LedClassicFixtureDimension dimValue)
        {
            // Helper for the list-id options that keeps rows whose list id is among the matching
            // lists.
            Func<string, IEnumerable<uint>, IEnumerable<DataRow>> getFilteredLedFixtureInfos = (column, listIds) =>
            {
                return from info in LedClassicFixtureInfoDataRows
                       where listIds.Contains(info.Field<uint>(column))
                       select info;
            };
            IEnumerable<DataRow> filteredDataRows = null;
            IEnumerable<uint> listIds = null;
            string columnName = string.Empty;
            switch (dimValue.GetDimensionType())
            {
                case LedClassicFixtureDimensionType.Voltage:
                    columnName = "VOLTAGELISTID";
                    // Lists are matched after project narrowing, so a voltage the project does not
                    // offer yields no rows.
                    listIds = from pair in ProjectBaseVoltageTypeList
                              where pair.Value.Contains((VoltageTypes)dimValue.ID)
                              select pair.Key;
                    filteredDataRows = getFilteredLedFixtureInfos(columnName, listIds);
                    break;
                case LedClassicFixtureDimensionType.ShellFinish:
                    columnName = "COLORCOMBINATIONLISTID";
                    listIds = from pair in ModelInfoController.GetController().LedClassicFixtureColorCombinationMap
                              where pair.Value.FirstOrDefault(combination => combination.ShellFinishId == dimValue.ID) != null
                              select pair.Key;
                    filteredDataRows = getFilteredLedFixtureInfos(columnName, listIds);
                    break;
                case LedClassicFixtureDimensionType.ChassisFinish:
                    columnName = "COLORCOMBINATIONLISTID";
                    listIds = from pair in ModelInfoController.GetController().LedClassicFixtureColorCombinationMap
                              where pair.Value.FirstOrDefault(combination => combination.ChassisFinishId == dimValue.ID) != null
                              select pair.Key;
                    filteredDataRows = getFilteredLedFixtureInfos(columnName, listIds);
                    break;
                default:
                    // Integer options compare the row's column directly. Every branch returns a
                    // deferred query that is evaluated each time the caller enumerates it.
                    columnName = FixtureDimensionToColumnNameMap[dimValue.GetDimensionType()];
                    filteredDataRows = from info in LedClassicFixtureInfoDataRows
                                       where info.Field<int>(columnName) == dimValue.ID
                                       select info;
                    break;
            }
            return filteredDataRows;
        }

        /// <summary>
        /// Fills the fixture dimension type to database column name map
        /// </summary>
        private void FillFixtureDimensionTypeToColumnNameMap()
        {
            // These eight entries define both the SumOfColumns expression and the sum in
            // GetCloneDataRow, so adding an option here changes both together.
            fixtureDimensionToColumnNameMap = new Dictionary<LedClassicFixtureDimensionType, string>();
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.Family, "FAMILYID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.FixtureType, "FIXTURETYPEID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.LightOrientation, "LIGHTORIENTATIONID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.Length, "LENGTHID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.NumberOfLamps, "NUMBEROFLAMPSID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.LampTypes, "LAMPTYPESID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.Suspension, "SUSPENSIONID");
            fixtureDimensionToColumnNameMap.Add(LedClassicFixtureDimensionType.ControlOption, "CONTROLOPTIONID");
        }

        /// <summary>
        /// Determines whether the given fixture pruduct information supports given voltage
        /// </summary>
        /// <param name="fixtureInfo"></param>
        /// <param name="fixtureVoltageId"></param>
        /// <returns></returns>
        private static bool IsFixturesInfoSupportsVoltage(DataRow fixtureInfo, int fixtureVoltageId)
        {
            // A static method, so it reaches the cached voltage lists through the singleton
            // instance. The lookup by list id succeeds for every loaded row, because loading kept
            // only list ids taken from that dictionary.
            bool isSupported = false;
            uint voltageListId = fixtureInfo.Field<uint>("VOLTAGELISTID");
            foreach (var voltage in Singleton<LedClassicFixtureCalculator>.Instance.ProjectBaseVoltageTypeList[voltageListId])
            {
                if ((int)voltage == fixtureVoltageId)
                {
                    isSupported = true;
                    break;
                }
            }
            return isSupported;
        }

        private static bool IsColorCombinationSupported(DataRow fixtureInfo, FixtureColorCombination colorCombination)
        {
            // The row's list id is used directly as the key, and the exact combination must be
            // present in that list.
            return ModelInfoController.GetController().LedClassicFixtureColorCombinationMap[fixtureInfo.Field<uint>("COLORCOMBINATIONLISTID")]
                                                        .Contains(colorCombination);
        }

        /// <summary>
        /// For each list, picks the combination nearest to the given one by squared distance over
        /// chassis and shell ids, with the first one winning ties. Example: requested (5, 3)
        /// against a list holding (5, 1) and (6, 3) gives distances 4 and 1, so (6, 3) is chosen.
        /// An empty list leaves the int.MinValue pair in the map.
        /// </summary>
        private static Dictionary<uint, FixtureColorCombination> BestPossibleColorCombinationMapping(FixtureColorCombination fixturecolorCombination, IEnumerable<uint> listIds)
        {
            Dictionary<uint, FixtureColorCombination> colorCombinationMap = new Dictionary<uint, FixtureColorCombination>();
            foreach (uint listId in listIds)
            {
                double minDistance = double.MaxValue;
                FixtureColorCombination bestColorCombination = FixtureColorCombination.CreateNew(int.MinValue, int.MinValue);
                foreach (FixtureColorCombination colorCombination in ModelInfoController.GetController().LedClassicFixtureColorCombinationMap[listId])
                {
                    double distance = 0;
                    distance += Math.Pow(colorCombination.ChassisFinishId - fixturecolorCombination.ChassisFinishId, 2);
                    distance += Math.Pow(colorCombination.ShellFinishId - fixturecolorCombination.ShellFinishId, 2);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        bestColorCombination = colorCombination;
                    }
                }
                colorCombinationMap.Add(listId, bestColorCombination);
            }
            return colorCombinationMap;
        }

        /// <summary>
        /// For each list, picks the project voltage whose enum value is nearest the given one, with
        /// the first one winning ties. An exact match has distance 0 and always wins, and a list
        /// with no project voltage maps to 0.
        /// </summary>
        private static Dictionary<uint, VoltageTypes> GetBestPossibleVoltageMapping(VoltageTypes voltageTypes, IEnumerable<uint> listIds)
        {
            Dictionary<uint, VoltageTypes> voltageTypeMap = new Dictionary<uint, VoltageTypes>();
            foreach (uint listId in listIds)
            {
                VoltageTypes bestVoltageType = 0;
                double minDistance = double.MaxValue;
                foreach (VoltageTypes type in Singleton<LedClassicFixtureCalculator>.Instance.ProjectBaseVoltageTypeList[listId])
                {
                    double distance = 0;
                    distance += Math.Pow((int)type - (int)voltageTypes, 2);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        bestVoltageType = type;
                    }
                }
                voltageTypeMap.Add(listId, bestVoltageType);
            }
            return voltageTypeMap;
        }

        /// <summary>
        /// Gets the data row that matches the changed dimensions
        /// </summary>
        /// <param name="changedValue"></param>
        /// <param name="ledClassicFixture"></param>
        /// <returns>DataRow</returns>
        private DataRow GetCloneDataRow(LedClassicFixtureDimension changedValue, LedClassicFixture ledClassicFixture)
        {
            Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties = ExportFixtureData(ledClassicFixture);
            fixtureProperties[changedValue.GetDimensionType()] = changedValue.ID;
            // Sums only the eight integer options, matching SumOfColumns, so voltage and finish
            // ids stay out of it. The first row that passes IsClone is returned, or null if none
            // does.
            int sum = (from pair in fixtureProperties
                       where FixtureDimensionToColumnNameMap.Keys.Contains(pair.Key)
                       select pair.Value).Sum();
            return LedClassicFixtureInfoDataRows.FirstOrDefault(fixtureInfo => IsClone(fixtureInfo, fixtureProperties, sum));
        }

        private static FixtureColorCombination GetColorCombination(Dictionary<LedClassicFixtureDimensionType, int> fixtureProperties)
        {
            // Pairs the chassis and shell ids in that order, the order in which combinations are
            // created and compared elsewhere.
            return FixtureColorCombination.CreateNew(fixtureProperties[LedClassicFixtureDimensionType.ChassisFinish],
                                                            fixtureProperties[LedClassicFixtureDimensionType.ShellFinish]);
        }

        /// <summary>
        /// Create LedClassicFixtureSolution based on FixtureCombination
        /// </summary>
        /// <param name="fixtureCombination"></param>
        /// <returns></returns>
        private static LedClassicFixtureSolution CreateLedClassicFixtureSolution(FixtureCombination fixtureCombination)
        {
            // The info is fetched from the winning row, while colour and voltage come from the
            // values resolved during matching.
            return new LedClassicFixtureSolution(LedClassicFixtureInfo.Fetch(fixtureCombination.FixtureDataRow),
                                                            fixtureCombination.ColorCombination,
                                                            fixtureCombination.VoltageType);
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Catalogue rows restricted to project voltages, null until LedClassicFixtureInfoDataRows
        /// is first read.
        /// </summary>
        private ReadOnlyCollection<DataRow> ledClassicFixtureInfoDataRows;
        private Dictionary<LedClassicFixtureDimensionType, string> fixtureDimensionToColumnNameMap;
        private Dictionary<uint, List<VoltageTypes>> projectBasedVoltageTypeList;
        /// <summary>
        /// Cached default solution, null until GetDefaultLedClassicFixtureSolution first runs.
        /// </summary>
        private LedClassicFixtureSolution defaultLedClassicFixtureSoltution;

        #endregion
    }
}
