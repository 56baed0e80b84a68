/*
 * Holds the project's BACnet instance numbers in one in-memory DataTable, loaded from the project
 * database on first use, and generates, checks, edits and reports on them. Zones and shade groups
 * get computed numbers, while every other object has one row keyed by its object id. Changes run
 * in an edit session: BeginEdit adds an edit column and a last-valid column, the add, update,
 * generate, remove and clear methods write the edit column, and EndEdit, CancelEdit or
 * LoadLastValidBacNetIds resolve those values and drop the columns. Save writes the table only
 * outside a session and only when dirty, and GetReportData rebuilds three report tables from the
 * domain objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

using Autofac;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Callers obtain the shared instance through GetManager. Outside an edit session the committed
    /// BACnetID column is read and written. Inside one, every read and write goes through the edit
    /// column, and a value of 0 there means the object currently has no number.
    /// </summary>
    [BelridorLogging]
    public class BACNetIdManager : IBACNetIdManager
    {
        #region Constants

        /// <summary>
        /// Name of the in-memory table. LoadLastValidBacNetIds also passes it as the property name
        /// to SetProperty when it pushes old numbers back onto domain objects.
        /// </summary>
        private const string BACNetIdTableName = "BACNetId";
        public const string ReportDataTableName = "BacNetIdReport";
        public const string ReportNetworkSettingDataTableName = "NetworkSettingTable";
        public const string ReportDynamicObjectDataTableName = "DynamicObjectReport";
        /// <summary>
        /// Column names of the stored table and of the report tables. The report tables reuse the
        /// BACnetID name for their number column.
        /// </summary>
        public const string BACNetAssignableObjectIdColumnName = "DomainControlBaseObjectID";
        public const string BACNetIdColumnName = "BACNetID";
        public const string BACNetAssignableObjectTypeColumnName = "DomainControlBaseObjectType";
        public const string BACNetIdReferenceColumnName = "BACNetIDReference";
        /// <summary>
        /// Exist only during an edit session. BeginEdit adds both columns, and EndEdit, CancelEdit
        /// and LoadLastValidBacNetIds remove them, so any code that touches them outside Edit mode
        /// fails on a missing column.
        /// </summary>
        private const string BACNetIdEditValueColumnName = "bacNetIdEditValue";
        private const string BACNetIdLastValidValueColumnName = "bacNetIdLastValidValue";
        public const string BACNetAssignableObjectNameColumnName = "DomainControlBaseObjectName";
        public const string BACNetAssignableObjectFullPathColumnName = "DomainControlBaseObjectFullPath";
        public const string BACNetAssignableObjectParentIdColumnName = "DomainControlBaseParentId";
        public const string ParentBacNetIdColumnName = "ParentBACNetID";
        public const string SequenceNumberedColumnName = "SequenceNumber";
        public const string NetworkSettingProcessorColumnName = "ProcessorName";
        public const string NetworkSettingNetworkNumberColumnName = "NetworkNumber";
        public const string NetworkSettingPortColumnName = "Port";
        public const string NetworkSettingBBMDIPAddressColumnName = "BBMDIPAddress";
        public const string NetworkSettingBBMDTimeToLiveColumnName = "BBMDTimeToLive";
        public const string DynamicObjectAreaIdColumnName = "AreaId";
        public const string DynamicObjectAreaPathColumnName = "AreaPath";
        public const string DynamicObjectCategoryNameColumnName = "CategoryName";
        public const string DynamicObjectNameColumnName = "ObjectName";
        public const string DynamicObjectIsCategoryHeaderColumnName = "IsCategoryHeader";

        /// <summary>
        /// Category labels written into the dynamic-object report, one per kind of computed number.
        /// </summary>
        public const string ZoneLevelsCategoryName = "Zone Levels";
        public const string CCTZoneLevelsCategoryName = "CCT Zone Levels";
        public const string ShadeGroupsCategoryName = "Shade Groups";

        /// <summary>
        /// HVAC zones step by hvacZoneIncrementValue (33), so this range holds exactly six numbers:
        /// 7100, 7133, 7166, 7199, 7232 and 7265 (7100 + 5 × 33).
        /// </summary>
        private const uint HVACZoneMinBacNetID = 7100;
        private const uint HVACZoneMaxBacNetID = 7265;
        /// <summary>
        /// Subsystem and area bounds are partial numbers. GenerateBACNetId passes the minimum
        /// through GetFullBACnetID, so with base address 176 the first area becomes 1,761,001 and
        /// the first subsystem 1,760,001.
        /// </summary>
        public const uint SubsystemMinBACNetId = 1;
        public const uint SubsystemMaxBACNetId = 1000;
        public const uint AreaMinBACNetId = 1001;
        public const uint AreaMaxBACNetId = 9999;
        /// <summary>
        /// Time clock and variable ranges are compared only against rows of the same object type,
        /// so overlapping another type's numbers does not count as a conflict.
        /// </summary>
        public const uint TimeClockMinBACNetId = 1000;
        public const uint TimeClockMaxBACNetId = 1999;
        public const uint VariableMinBACNetId = 4000;
        public const uint VariableMaxBACNetId = 4999;
        /// <summary>
        /// Bases added to a zone or shade group number in GetBACNetId. For zone number 7: a normal
        /// zone gets 1007, a motorized zone 5007, and a shade group with group number 7 gets 2007.
        /// </summary>
        public const uint ZoneBACNetIdBase = 1000;
        public const uint MotorZoneBACNetIdBase = 5000;
        public const uint ShadeGroupBACNetIdBase = 2000;
        /// <summary>
        /// Fallback base address, used when the project has no domain and set on the first domain
        /// at the start of ReGenerateAllBACnetIDs.
        /// </summary>
        public const int BACNetBaseInstance = 176;
        private const uint DeviceMinBacNetId = 8000;
        private const uint DeviceMaxBacNetId = 8999;
        public const uint DaylightingSensorConnectionMinBacNetId = 6000;
        public const uint DaylightingSensorConnectionMaxBacNetId = 6999;
        public const uint PartitionWallMinBacNetId = 7000;
        public const uint PartitionWallMaxBacNetId = 7099;
        public const uint TimeClockEventMinBacNetId = 5000;
        public const uint TimeClockEventMaxBacNetId = 5999;
        private const uint TimeClockEventHoursOffset = 1000;
        private const uint TimeClockEventMinutesOffset = 2000;
        /// <summary>
        /// Tunable-white zones use this minimum as their base: zone number 7 gets 10007.
        /// </summary>
        public const uint WhiteTuneableZoneMinBacNetId = 10000;
        public const uint WhiteTuneableZoneMaxBacNetId = 10999;
        /// <summary>
        /// GetMinMaxBacNetIdForSupplyAirTemperatureSensor picks one of these two ranges from the
        /// project's temperature units.
        /// </summary>
        public const uint SupplyAirTemperatureSensorMinBacNetIdForCelsius = 7300;
        public const uint SupplyAirTemperatureSensorMaxBacNetIdForCelsius = 7399;
        public const uint SupplyAirTemperatureSensorMinBacNetIdForFahrenheit = 7400;
        public const uint SupplyAirTemperatureSensorMaxBacNetIdForFahrenheit = 7499;

        /// <summary>
        /// Marks "no number". An edit value of 0 makes a row count as removed, rows with committed
        /// value 0 were added during the current session, and a device whose range is full gets 0.
        /// </summary>
        private const uint NotApplicable = 0;
        /// <summary>
        /// Step between generated numbers: 1 for every type except HVAC zones, which step by 33.
        /// </summary>
        private const uint defaultIncrementValue = 1;
        private const uint hvacZoneIncrementValue = 33;
        #endregion

        /// <summary>
        /// Returns whatever BACNetIdManagerResolver yields, so replacing that static resolver
        /// changes the instance every caller receives.
        /// </summary>
        public static IBACNetIdManager GetManager()
        {
            return BACNetIdManagerResolver.ResolveBACNetIdManager();
        }

        #region Internal States

        /// <summary>
        /// Owns the loaded data set, the current mode, the report tables and the low-level row
        /// queries. The outer class creates it lazily through its State property and discards it in
        /// Reset.
        /// </summary>
        private class InternalState
        {
            private readonly BACNetIdManager bacNetIdManager;

            public InternalState(BACNetIdManager bacNetIdManager)
            {
                this.bacNetIdManager = bacNetIdManager;
            }

            public uint AreaSequenceNumber
            {
                get;
                set;
            }

            /// <summary>
            /// Same collection as BACNetIdDataTable.Rows, cached when CreateAndLoadDataSet builds
            /// the table.
            /// </summary>
            public DataRowCollection BACNetIdDataRows
            {
                get;
                private set;
            }

            public DataTable BACNetIdDataTable
            {
                get;
                private set;
            }

            public DataSet DataSet
            {
                get;
                private set;
            }

            /// <summary>
            /// Set by every mutating call. It is cleared by Save after a write and restored by
            /// CancelEdit to its value before the session,
            /// and Save writes nothing while it is false.
            /// </summary>
            public bool IsDirty
            {
                get;
                set;
            }

            /// <summary>
            /// Reads the product configuration on each access and caches nothing.
            /// </summary>
            public bool IsUsingProcessorSystemBasedHierarchy => GulliverConfiguration.GetConfiguration().ProductType.IsProcessorSystemBasedHierarchy();

            public Mode Mode
            {
                get;
                set;
            }

            public DataTable NetworkSettingsReportDataTable
            {
                get;
                set;
            }

            public DataTable ReportDataTable
            {
                get;
                set;
            }

            public DataTable DynamicObjectReportDataTable
            {
                get;
                set;
            }

            /// <summary>
            /// Stays null until the first GetReportData call. After that the same data set is
            /// reused and only its rows are cleared.
            /// </summary>
            public DataSet ReportDataSet;

            /// <summary>
            /// True only while LoadLastValidBacNetIds runs. During that time UpdateBACNetId skips
            /// its duplicate checks, its availability check and its last-valid snapshot.
            /// </summary>
            public bool SuppressUpdateRule
            {
                get;
                set;
            }

            /// <summary>
            /// Walks the area tree depth-first and adds one report row per area that holds a
            /// number. An area without a number is left out, but its children are still visited.
            /// Template areas are skipped together with their whole subtree.
            /// </summary>
            public void AddAllAreasAndDescendantsToReportTable(Area area)
            {
                if (area.HasBACNetId)
                {
                    // An area whose communications master is not a Processor reports network
                    // number 0.
                    ushort networkNumber = 0;
                    Processor? comsMaster = area.CommunicationsMasterDevice as Processor;
                    if (comsMaster != null)
                    {
                        networkNumber = comsMaster.BACNetProperties.NetworkNumber;
                    }
                    // Values follow the column order set in CreateReportDataTable: name, path
                    // without the item name, network number and number.
                    ReportDataTable.Rows.Add([area.Name, area.Path.PathWithoutItemName, networkNumber, area.BACNetId!.Value]);
                }

                foreach (Area childArea in area.GetAreas().Where(childArea => !childArea.IsTemplateArea))
                {
                    AddAllAreasAndDescendantsToReportTable(childArea);
                }
            }

            /// <summary>
            /// Only leaf areas contribute rows. Recursion goes through every non-template child, so
            /// leaves at any depth are reached.
            /// </summary>
            public void AddDynamicObjectsToReportTable(Area area)
            {
                if (area.IsLeaf)
                {
                    AddZoneLevelRowsToReportTable(area);
                    AddShadeGroupRowsToReportTable(area);
                }

                foreach (Area childArea in area.GetAreas().Where(childArea => !childArea.IsTemplateArea))
                {
                    AddDynamicObjectsToReportTable(childArea);
                }
            }

            /// <summary>
            /// Collects every BACnet instance of each eligible zone, sorts each group by number,
            /// and writes zone levels before CCT zone levels for the area.
            /// </summary>
            private void AddZoneLevelRowsToReportTable(Area area)
            {
                List<KeyValuePair<string, uint>> zoneLevelRows = [];
                List<KeyValuePair<string, uint>> luminaireLevelRows = [];

                foreach (Zone zone in area.GetZones())
                {
                    // Only plain and legacy zone types take part. Motorized zones are excluded
                    // even though they are zone types.
                    if (!(zone.ObjectType == ObjectType.Zone || zone.ObjectType == ObjectType.ZoneObisolete) || zone.ControlType == ControlType.MOTORIZED)
                        continue;

                    // One zone can yield several instances. CCT instances go to their own
                    // category, and all other instance types are reported as zone levels.
                    foreach (var (objectType, instanceId) in zone.GetAllObjectInstanceIdsForBacnet())
                    {
                        (objectType == BACnetObjectInstanceType.CCT ? luminaireLevelRows : zoneLevelRows).Add(new KeyValuePair<string, uint>(zone.Name, instanceId));
                    }
                }

                string areaPath = area.Path.FullPath;

                foreach (var dataRow in zoneLevelRows.OrderBy(row => row.Value))
                {
                    // Five values fill area id, area path, category, object name and number. The
                    // header-flag column keeps its default of false.
                    DynamicObjectReportDataTable.Rows.Add([area.Id, areaPath, ZoneLevelsCategoryName, dataRow.Key, dataRow.Value]);
                }

                foreach (var dataRow in luminaireLevelRows.OrderBy(row => row.Value))
                {
                    DynamicObjectReportDataTable.Rows.Add([area.Id, areaPath, CCTZoneLevelsCategoryName, dataRow.Key, dataRow.Value]);
                }
            }

            private void AddShadeGroupRowsToReportTable(Area area)
            {
                // Shade groups need to be added regardless of whether they have any represented zones
                // because they will be assigned a bacnet ID anyway since they exist within a mini room

                List<KeyValuePair<string, uint>> shadeGroupRows = [];

                // Every instance id of every shade group goes into the single shade-group
                // category, whatever instance type it reports.
                foreach (ShadeGroup shadeGroup in area.GetShadeGroups())
                {
                    foreach (var (objectType, instanceId) in shadeGroup.GetAllObjectInstanceIdsForBacnet())
                    {
                        shadeGroupRows.Add(new KeyValuePair<string, uint>(shadeGroup.Name, instanceId));
                    }
                }

                foreach (var dataRow in shadeGroupRows.OrderBy(row => row.Value))
                {
                    DynamicObjectReportDataTable.Rows.Add([area.Id, area.Path.FullPath, ShadeGroupsCategoryName, dataRow.Key, dataRow.Value]);
                }
            }

            /// <summary>
            /// Records a number for an object. In Edit mode, a new row gets committed value 0 and
            /// the number in the edit column, which lets CancelEdit recognise and drop it; its
            /// last-valid cell stays empty. An existing row, for example one cleared to 0 earlier,
            /// only has its edit value replaced. Outside Edit mode the number goes straight into
            /// the committed column.
            /// </summary>
            public void AddEntry(uint bACNetAssignableObjectId, uint bacNetId, ObjectType objectType, uint? bacNetIdReference)
            {
                if (this.Mode == Mode.Edit)
                {
                    // The unique constraint on object id means at most one row can match.
                    DataRow[] dataRows = BACNetIdDataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1}", BACNetAssignableObjectIdColumnName, bACNetAssignableObjectId));
                    if (dataRows == null || dataRows.Length == 0)
                    {
                        BACNetIdDataRows.Add(new object[] { bACNetAssignableObjectId, 0, Convert.ToInt32(objectType, CultureInfo.InvariantCulture), bacNetIdReference, bacNetId });
                    }
                    else
                    {
                        SetBACNetIdInDataRow(dataRows[0], bacNetId);
                    }
                }
                else
                {
                    BACNetIdDataRows.Add(new object[] { bACNetAssignableObjectId, bacNetId, Convert.ToInt32(objectType, CultureInfo.InvariantCulture), bacNetIdReference });
                }
            }

            public void AddEntryInReportDataTable(uint bACNetAssignableObjectId, uint bacNetId, ObjectType objectType, uint parentId, string fullPath, uint parentBacNetId, uint sequenceNumber)
            {
                ReportDataTable.Rows.Add([bACNetAssignableObjectId, bacNetId, objectType, parentId, fullPath, parentBacNetId, sequenceNumber]);
            }

            /// <summary>
            /// One row per processor in the project: full path, network number, port, BBMD address
            /// as text and time to live.
            /// </summary>
            public void AddProcessorNetworkSettingsToDataTable()
            {
                foreach (Processor processor in Project.Fetch().GetRootArea().GetAllProcessors())
                {
                    NetworkSettingsReportDataTable.Rows.Add([processor.FullPath, processor.BACNetProperties.NetworkNumber, processor.BACNetProperties.Port, processor.BACNetProperties.BBMDIPAddress.ToString(), processor.BACNetProperties.BBMDTimeToLive]);
                }
            }

            /// <summary>
            /// Adds processors that hold a number to the same table as the areas, after them. A
            /// system-object-instance processor gets a localized note with an asterisk, in
            /// parentheses, on a new line below its name.
            /// </summary>
            public void AddProcessorsToReportTable()
            {
                foreach (Processor processor in Project.Fetch().GetRootArea().GetAllProcessors())
                {
                    if (processor.HasBACNetId)
                    {
                        string name = processor.Name;
                        if (processor.IsSystemObjectInstance)
                        {
                            name = $"{name}{Environment.NewLine}{VisualIdManager.GetManager().GetString(I18NStringKey.OpenParentheses)}{"*"}{VisualIdManager.GetManager().GetString(I18NStringKey.SystemObjectInstanceMessage, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo)}{VisualIdManager.GetManager().GetString(I18NStringKey.CloseParentheses)}";
                        }
                        ReportDataTable.Rows.Add([name, processor.Path.PathWithoutItemName, processor.BACNetProperties.NetworkNumber, processor.BACNetId!.Value]);
                    }
                }
            }

            /// <summary>
            /// Linear search over every duplicate group. Returns true as soon as the object id
            /// appears in any group, and false for an empty dictionary.
            /// </summary>
            public bool BACNetAssignableObjectHaveDuplicateBacNetId(uint bACNetAssignableObjectId, Dictionary<uint, IList<uint>> duplicateIds)
            {
                bool result = false;

                foreach (uint bacNetId in duplicateIds.Keys)
                {
                    if (duplicateIds[bacNetId].Contains(bACNetAssignableObjectId))
                    {
                        result = true;

                        break;
                    }
                }

                return result;
            }

            /// <summary>
            /// Walks backwards because removing a row shifts the later indexes. Rows added since
            /// loading are removed outright. Loaded rows get edit value 0, so EndEdit deletes them
            /// and CancelEdit restores them. Rows already deleted are left alone.
            /// </summary>
            public void ClearBACNetIds()
            {
                if (this.Mode != Mode.Edit)
                {
                    throw new BelridorException(I18NStringKey.InSaveModeMethodCallingNotPermitted);
                }

                for (int i = BACNetIdDataRows.Count - 1; i >= 0; i--)
                {
                    if (BACNetIdDataRows[i].RowState == DataRowState.Added)
                    {
                        BACNetIdDataTable.Rows.Remove(BACNetIdDataRows[i]);
                    }
                    else if (BACNetIdDataRows[i].RowState != DataRowState.Deleted)
                    {
                        BACNetIdDataRows[i][BACNetIdEditValueColumnName] = 0;
                    }
                }
            }

            /// <summary>
            /// Whitelist of control types whose zones get a computed number. GetBACNetId returns
            /// null for any other control type.
            /// </summary>
            public bool ControlTypeAllowsBacNetId(ControlType controlType)
            {
                switch (controlType)
                {
                    case ControlType.RGB:
                    case ControlType.RELAY:
                    case ControlType.MOTORIZED:
                    case ControlType.DMX:
                    case ControlType.WIRELESS:
                    case ControlType.BALLAST:
                    case ControlType.NON_DIM:
                    case ControlType.TWO_WIRE:
                    case ControlType.BELRIDOR:
                    case ControlType.TunableWhite:
                    case ControlType.HOSPITALITY_NON_DIM:
                        return true;

                    default:
                        return false;
                }
            }

            /// <summary>
            /// Builds the four-column table and the data set around it, then fills it from the
            /// database. Numbers are held as long and the type as short, so readers convert them
            /// back to uint and ObjectType.
            /// </summary>
            public void CreateAndLoadDataSet()
            {
                DataColumn objectIdColumn = new DataColumn(BACNetAssignableObjectIdColumnName, typeof(long));
                DataColumn bacNetIdColumn = new DataColumn(BACNetIdColumnName, typeof(long));
                DataColumn objectTypeColumn = new DataColumn(BACNetAssignableObjectTypeColumnName, typeof(short));
                DataColumn bacNetReferenceId = new DataColumn(BACNetIdReferenceColumnName, typeof(long));

                BACNetIdDataTable = new DataTable(BACNetIdTableName);
                BACNetIdDataTable.Locale = I18NManager.InvariantCulture;
                BACNetIdDataTable.Columns.Add(objectIdColumn);
                BACNetIdDataTable.Columns.Add(bacNetIdColumn);
                BACNetIdDataTable.Columns.Add(objectTypeColumn);
                BACNetIdDataTable.Columns.Add(bacNetReferenceId);
                // Unique constraint on object id, passed as primary key. With EnforceConstraints
                // on, adding a second row for the same object throws instead of creating a
                // duplicate.
                BACNetIdDataTable.Constraints.Add("UniqueDomainControlBaseObjectId", objectIdColumn, true);
                this.BACNetIdDataRows = BACNetIdDataTable.Rows;

                DataSet = new DataSet();
                DataSet.Locale = I18NManager.InvariantCulture;
                DataSet.Tables.Add(BACNetIdDataTable);
                DataSet.EnforceConstraints = true;

                LoadBACNetIdDataTable();
            }

            /// <summary>
            /// The three report tables share one data set with invariant locale. GetReportData
            /// calls this only once per State instance.
            /// </summary>
            public void CreateReportDataSet()
            {
                CreateNetworkSettingReportDataTable();
                CreateReportDataTable();
                CreateDynamicObjectReportDataTable();

                ReportDataSet = new DataSet();
                ReportDataSet.Locale = I18NManager.InvariantCulture;
                ReportDataSet.Tables.Add(ReportDataTable);
                ReportDataSet.Tables.Add(NetworkSettingsReportDataTable);
                ReportDataSet.Tables.Add(DynamicObjectReportDataTable);
                ReportDataSet.EnforceConstraints = true;
            }

            /// <summary>
            /// Picks zones by object type alone, so every zone the area returns from GetAllZones
            /// with type HVACZone is included.
            /// </summary>
            public IEnumerable<Zone> GetAllHVACZones(Area area)
            {
                return area.GetAllZones().Where(z => z.ObjectType == ObjectType.HVACZone);
            }

            /// <summary>
            /// Reads the object id column of each row as uint. The nullable element type never
            /// holds null here.
            /// </summary>
            public ReadOnlyCollection<uint?> GetBACNetAssignableObjectIdFromDataRows(DataRow[] dataRows)
            {
                List<uint?> ids = [];

                foreach (DataRow row in dataRows)
                {
                    ids.Add(Convert.ToUInt32(row[BACNetAssignableObjectIdColumnName]));
                }

                return ids.AsReadOnly();
            }

            /// <summary>
            /// In Edit mode a row whose edit value is 0 counts as absent. So an object removed
            /// during the session is neither found nor "in use", and adding it again reuses its row
            /// through AddEntry.
            /// </summary>
            public DataRow GetBACNetIdDataRowFromBACNetAssignableObjectId(uint bACNetAssignableObjectId)
            {
                DataRow[] dataRows = BACNetIdDataTable.Select(string.Format("{0} = {1}", BACNetAssignableObjectIdColumnName, bACNetAssignableObjectId));
                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }

                if (this.Mode == Mode.Edit)
                {
                    if (Convert.ToUInt32(dataRows[0][BACNetIdEditValueColumnName]) != NotApplicable)
                    {
                        return dataRows[0];
                    }
                    return null;
                }
                return dataRows[0];
            }

            /// <summary>
            /// Matches against the edit column in Edit mode and the committed column otherwise,
            /// across all types and references. Returns null rather than an empty array, and
            /// callers test for null.
            /// </summary>
            public DataRow[] GetBacNetIdDataRowFromBacNetId(uint bacNetId)
            {
                DataRow[] dataRows;
                if (this.Mode == Mode.Edit)
                {
                    dataRows = BACNetIdDataTable.Select(string.Format("{0} = {1}", BACNetIdEditValueColumnName, bacNetId));
                }
                else
                {
                    dataRows = BACNetIdDataTable.Select(string.Format("{0} = {1}", BACNetIdColumnName, bacNetId));
                }

                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }
                return dataRows;
            }

            /// <summary>
            /// Same as the overload above, but only rows that also carry the given reference match,
            /// which limits the search to one reference area.
            /// </summary>
            public DataRow[] GetBacNetIdDataRowFromBacNetId(uint bacNetId, uint bacNetIdReference)
            {
                DataRow[] dataRows;
                if (this.Mode == Mode.Edit)
                {
                    dataRows = BACNetIdDataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1} and {2} = {3}", BACNetIdEditValueColumnName, bacNetId, BACNetIdReferenceColumnName, bacNetIdReference));
                }
                else
                {
                    dataRows = BACNetIdDataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1} and {2} = {3}", BACNetIdColumnName, bacNetId, BACNetIdReferenceColumnName, bacNetIdReference));
                }

                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }
                return dataRows;
            }

            /// <summary>
            /// Limits matches to one object type, compared by the enum's numeric value.
            /// </summary>
            public DataRow[] GetBacNetIdDataRowFromBacNetId(uint bacNetId, ObjectType objectType)
            {
                DataRow[] dataRows;
                if (this.Mode == Mode.Edit)
                {
                    dataRows = BACNetIdDataTable.Select(string.Format("{0} = {1} and {2} = {3}", BACNetIdEditValueColumnName, bacNetId, BACNetAssignableObjectTypeColumnName, Convert.ToByte(objectType)));
                }
                else
                {
                    dataRows = BACNetIdDataTable.Select(string.Format("{0} = {1} and {2} = {3}", BACNetIdColumnName, bacNetId, BACNetAssignableObjectTypeColumnName, Convert.ToByte(objectType)));
                }

                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }
                return dataRows;
            }

            /// <summary>
            /// Combines the number, type and reference filters. The area-wide checks use it so
            /// equal numbers under different reference areas do not collide.
            /// </summary>
            public DataRow[] GetBacNetIdDataRowFromBacNetId(uint bacNetId, ObjectType objectType, uint bacNetIdReference)
            {
                DataRow[] dataRows;
                if (this.Mode == Mode.Edit)
                {
                    dataRows = BACNetIdDataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1} and {2} = {3} and {4}={5}", BACNetIdEditValueColumnName, bacNetId, BACNetAssignableObjectTypeColumnName, Convert.ToInt32(objectType, CultureInfo.InvariantCulture), BACNetIdReferenceColumnName, bacNetIdReference));
                }
                else
                {
                    dataRows = BACNetIdDataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1} and {2} = {3} and {4}={5}", BACNetIdColumnName, bacNetId, BACNetAssignableObjectTypeColumnName, Convert.ToInt32(objectType, CultureInfo.InvariantCulture), BACNetIdReferenceColumnName, bacNetIdReference));
                }

                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }
                return dataRows;
            }

            /// <summary>
            /// Reads the number for the current mode. Callers have already filtered out edit values
            /// of 0.
            /// </summary>
            public uint GetBACNetIdFromDataRow(DataRow dataRow)
            {
                if (this.Mode == Mode.Edit)
                {
                    return Convert.ToUInt32(dataRow[BACNetIdEditValueColumnName]);
                }
                return Convert.ToUInt32(dataRow[BACNetIdColumnName]);
            }

            /// <summary>
            /// Unfiltered lookup by object id that ignores the mode and never reads the edit
            /// column. It still finds rows whose edit value is 0 or DBNull, which regeneration and
            /// UpdateBACNetIDs rely on.
            /// </summary>
            public DataRow GetDataRowFromBACNetAssignableObjectId(uint bACNetAssignableObjectId)
            {
                DataRow[] dataRows = BACNetIdDataTable.Select(string.Format("{0} = {1}", BACNetAssignableObjectIdColumnName, bACNetAssignableObjectId));
                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }

                return dataRows[0];
            }

            /// <summary>
            /// Refused while editing, because the table then holds edit columns and uncommitted
            /// values. AcceptChanges drops rows marked Deleted, so the merge procedure receives
            /// only the remaining rows as one table parameter.
            /// </summary>
            public void SaveBACNetIdDataTable()
            {
                if (this.Mode == Mode.Edit)
                {
                    throw new BelridorException(I18NStringKey.SavingNotAllowedInEditMode);
                }
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("merge_BACNetIDTable"))
                {
                    BACNetIdDataTable.AcceptChanges();
                    dbProvider.Add("@ParameterTable", BACNetIdDataTable);
                    dbProvider.ExecuteNonQuery();
                }
            }

            /// <summary>
            /// Copies the current edit values into the last-valid column. UpdateBACNetId calls it
            /// before a change, while no duplicates exist, and LoadLastValidBacNetIds later uses
            /// the copy to roll domain objects back.
            /// </summary>
            public void SaveLastValidBacNetIds()
            {
                foreach (DataRow dataRow in BACNetIdDataTable.Rows)
                {
                    if (dataRow.RowState != DataRowState.Deleted)
                    {
                        dataRow[BACNetIdLastValidValueColumnName] = dataRow[BACNetIdEditValueColumnName];
                    }
                }
            }

            /// <summary>
            /// Writes only the edit column, so this works only in Edit mode. The caller is
            /// responsible for setting IsDirty.
            /// </summary>
            public void SetBACNetIdInDataRow(DataRow dataRow, uint newBacNetId)
            {
                dataRow[BACNetIdEditValueColumnName] = newBacNetId;
            }

            /// <summary>
            /// Links an object's row to its reference area. Rows with edit value 0 are not found,
            /// so nothing is recorded for an object that has no number yet.
            /// </summary>
            public void SetBACNetIdRefForAreaWideBACNetAssignableObjects(uint BACNetAssignableObjectId, uint? bacNetIdReference)
            {
                if (this.Mode != Mode.Edit)
                {
                    throw new BelridorException(I18NStringKey.SaveModeIsRequiredForEditMode);
                }

                DataRow dataRow = GetBACNetIdDataRowFromBACNetAssignableObjectId(BACNetAssignableObjectId);
                if (dataRow != null)
                {
                    dataRow[BACNetIdReferenceColumnName] = bacNetIdReference;
                    IsDirty = true;
                }
            }

            /// <summary>
            /// Data-set provider built from the delete, insert, select and update procedure names,
            /// with each table column mapped to its parameter and role. It is used here only to
            /// load the table.
            /// </summary>
            private IDBProvider CreateBACNetIdDataTableDBProvider()
            {
                IDBProvider dbProvider = DataAccessManager.NewProjectDataSetProvider("del_BACNetID", "ins_BACNetID", "sel_BACNetIDAll", "upd_BACNetID");
                dbProvider.AddColumnToDataSetCommands(BACNetIdDataTable.Columns[BACNetAssignableObjectIdColumnName], "@DomainControlBaseObjectID", DataSetCommandTypes.KeyColumnBothInWhereAndAssignmentSkipOnInsert);
                dbProvider.AddColumnToDataSetCommands(BACNetIdDataTable.Columns[BACNetIdColumnName], "@BACNetID", DataSetCommandTypes.ColumnInAssignmentFamily);
                dbProvider.AddColumnToDataSetCommands(BACNetIdDataTable.Columns[BACNetAssignableObjectTypeColumnName], "@DomainControlBaseObjectType", DataSetCommandTypes.ColumnInAssignmentAndWhere);
                dbProvider.AddColumnToDataSetCommands(BACNetIdDataTable.Columns[BACNetIdReferenceColumnName], "@BACNetIDReference", DataSetCommandTypes.ColumnInAssignmentFamily);
                return dbProvider;
            }

            /// <summary>
            /// Five columns, in the order AddProcessorNetworkSettingsToDataTable supplies values:
            /// processor name, network number, port, BBMD address as text and time to live.
            /// </summary>
            private void CreateNetworkSettingReportDataTable()
            {
                NetworkSettingsReportDataTable = new DataTable(ReportNetworkSettingDataTableName);

                DataColumn areaColumn = new DataColumn(NetworkSettingProcessorColumnName, typeof(string));
                DataColumn bacNetIdColumn = new DataColumn(NetworkSettingNetworkNumberColumnName, typeof(ushort));
                DataColumn parentIdColumn = new DataColumn(NetworkSettingPortColumnName, typeof(ushort));
                DataColumn fullPathColumn = new DataColumn(NetworkSettingBBMDIPAddressColumnName, typeof(string));
                DataColumn parnetBACnetIdColumn = new DataColumn(NetworkSettingBBMDTimeToLiveColumnName, typeof(uint));

                NetworkSettingsReportDataTable.Columns.Add(areaColumn);
                NetworkSettingsReportDataTable.Columns.Add(bacNetIdColumn);
                NetworkSettingsReportDataTable.Columns.Add(parentIdColumn);
                NetworkSettingsReportDataTable.Columns.Add(fullPathColumn);
                NetworkSettingsReportDataTable.Columns.Add(parnetBACnetIdColumn);
            }

            /// <summary>
            /// Four columns shared by area rows and processor rows: name, path, network number and
            /// number.
            /// </summary>
            private void CreateReportDataTable()
            {
                ReportDataTable = new DataTable(ReportDataTableName);

                DataColumn nameColumn = new DataColumn(BACNetAssignableObjectNameColumnName, typeof(string));
                DataColumn fullPathNameColumn = new DataColumn(BACNetAssignableObjectFullPathColumnName, typeof(string));
                DataColumn networkNumberColumn = new DataColumn(NetworkSettingNetworkNumberColumnName, typeof(ushort));
                DataColumn bacNetIdColumn = new DataColumn(BACNetIdColumnName, typeof(uint));

                ReportDataTable.Columns.Add(nameColumn);
                ReportDataTable.Columns.Add(fullPathNameColumn);
                ReportDataTable.Columns.Add(networkNumberColumn);
                ReportDataTable.Columns.Add(bacNetIdColumn);
            }

            /// <summary>
            /// The header flag defaults to false, so rows added with only five values get false.
            /// </summary>
            private void CreateDynamicObjectReportDataTable()
            {
                DynamicObjectReportDataTable = new DataTable(ReportDynamicObjectDataTableName);

                DataColumn areaIdColumn = new DataColumn(DynamicObjectAreaIdColumnName, typeof(uint));
                DataColumn areaPathColumn = new DataColumn(DynamicObjectAreaPathColumnName, typeof(string));
                DataColumn categoryNameColumn = new DataColumn(DynamicObjectCategoryNameColumnName, typeof(string));
                DataColumn objectNameColumn = new DataColumn(DynamicObjectNameColumnName, typeof(string));
                DataColumn bacNetIdColumn = new DataColumn(BACNetIdColumnName, typeof(uint));
                DataColumn isCategoryHeaderColumn = new DataColumn(DynamicObjectIsCategoryHeaderColumnName, typeof(bool))
                {
                    DefaultValue = false
                };

                DynamicObjectReportDataTable.Columns.Add(areaIdColumn);
                DynamicObjectReportDataTable.Columns.Add(areaPathColumn);
                DynamicObjectReportDataTable.Columns.Add(categoryNameColumn);
                DynamicObjectReportDataTable.Columns.Add(objectNameColumn);
                DynamicObjectReportDataTable.Columns.Add(bacNetIdColumn);
                DynamicObjectReportDataTable.Columns.Add(isCategoryHeaderColumn);
            }

            /// <summary>
            /// The provider is disposed right after the load. Later writes go through
            /// SaveBACNetIdDataTable with its own provider.
            /// </summary>
            private void LoadBACNetIdDataTable()
            {
                using (IDBProvider dbProvider = CreateBACNetIdDataTableDBProvider())
                {
                    dbProvider.LoadDataTable(BACNetIdDataTable);
                }
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Static and settable. GetManager returns whatever this resolver yields, so replacing it
        /// changes the instance every caller receives.
        /// </summary>
        public static IBACNetIdManagerResolver BACNetIdManagerResolver { get; set; } = new SingletonBACNetIdManagerResolver();

        private static ILogger<BACNetIdManager> Log => BelridorLogging<BACNetIdManager>.Log;

        /// <summary>
        /// First domain of the project, refreshed by GetReportData and ReGenerateAllBACnetIDs
        /// before each use.
        /// </summary>
        private Domain currentDomain;

        /// <summary>
        /// Null until State is first read. Reset sets it back to null, so the next access reloads
        /// from the database and drops any unsaved changes.
        /// </summary>
        private InternalState state;

        /// <summary>
        /// Number 0 is never valid. IsBACNetIdValid treats anything from 1 up as valid, with no
        /// upper bound.
        /// </summary>
        private const uint minAllowableBacNetId = NotApplicable + 1;
        /// <summary>
        /// Upper bound of the range shared by areas, processor systems and processors. It is also
        /// the bound quoted in the out-of-range error.
        /// </summary>
        private const uint maxAllowableBacNetId = 4194302;
        /// <summary>
        /// Multiplier applied to the base address to form full numbers. Base 176 gives the prefix
        /// 1,760,000, and the last four digits hold the partial number.
        /// </summary>
        private const uint BACnetIDMagicalFactor = 10000;
        /// <summary>
        /// Snapshot of the objects holding a number, taken when regeneration starts. Only these
        /// objects receive new numbers.
        /// </summary>
        private Dictionary<uint, ObjectType> allDomainObjectWithBACNetID;

        /// <summary>
        /// UpdateBACNetId checks these types for duplicates, skipping the type being updated, and
        /// refuses the update while any of them has one.
        /// </summary>
        private List<ObjectType> objectTypeToVerifyDuplicate = new()
        {
            ObjectType.Area,
            ObjectType.ProcessorSystem,
            ObjectType.TimeClock,
            ObjectType.Variable
        };

        /// <summary>
        /// When false, CanAssignBACnetID refuses every object. Reset restores the default of true.
        /// </summary>
        private bool isBACnetIDSupported = true;

        /// <summary>
        /// Dirty flag as it was when the current edit session began. CancelEdit restores it.
        /// </summary>
        private bool isDirtyBeforeEdit;
        #endregion

        #region Public Properties

        /// <summary>
        /// Reading this loads the table from the database if it has not been loaded yet.
        /// </summary>
        public bool IsDirty => this.State.IsDirty;

        /// <summary>
        /// Reports Readonly without loading anything when no state exists yet.
        /// </summary>
        public Mode Mode
        {
            get
            {
                if (this.state == null)
                {
                    return Mode.Readonly;
                }
                return this.state.Mode;
            }
        }

        /// <summary>
        /// Uses the first domain's base address, or 176 when the project has no domain. Nothing is
        /// cached, so a changed domain value takes effect on the next read.
        /// </summary>
        private int BaseAddress
        {
            get
            {
                int baseAddress = BACNetBaseInstance;

                try
                {
                    if (Project.Fetch().GetDomains().Count > 0)
                    {
                        baseAddress = Project.Fetch().GetDomains()[0].BaseAddress;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return baseAddress;
            }
        }

        /// <summary>
        /// Lazily creates and loads the state, so any member that touches State may hit the
        /// database on its first call after construction or Reset.
        /// </summary>
        private InternalState State
        {
            get
            {
                if (state == null)
                {
                    state = new InternalState(this);
                    state.CreateAndLoadDataSet();
                }
                return state;
            }
        }

        public bool IsBACnetIDSupported
        {
            get { return isBACnetIDSupported; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Proposes the next free number for an object and writes nothing. SetBACNetId and
        /// regeneration store the result. It needs Edit mode and throws for types without a range.
        /// When no number is in use yet it returns the first of the range; otherwise it continues
        /// after the highest number found.
        /// </summary>
        public uint GenerateBACNetId(IBACNetAssignableObject bACNetAssignableObject)
        {
            uint nextAvailableBacNetId = NotApplicable;
            uint minBacNetId = NotApplicable;
            uint maxBacNetId = NotApplicable;
            uint firstBACnetIDinRange = NotApplicable;

            if (State.Mode != Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.InViewModeMethodCallingNotPermitted);
            }

            if (IsBacnetAssignableObjectSuppyAirTemperatureSensor(bACNetAssignableObject))
            {
                GetMinMaxBacNetIdForSupplyAirTemperatureSensor(out minBacNetId, out maxBacNetId);
            }
            else
            {
                GetMinMaxBacNetId(bACNetAssignableObject.ObjectType, out minBacNetId, out maxBacNetId);
            }

            // Areas and processor systems start from a full number. With base 176 the first area
            // is 1,761,001 and the first processor system 1,760,001, while other types start at
            // their plain minimum, such as 1000 for time clocks.
            firstBACnetIDinRange = minBacNetId;

            if (bACNetAssignableObject.BacnetGroupObjectType == ObjectType.Area)
            {
                firstBACnetIDinRange = GetFullBACnetID(AreaMinBACNetId);
            }
            else if (bACNetAssignableObject.BacnetGroupObjectType == ObjectType.ProcessorSystem)
            {
                firstBACnetIDinRange = GetFullBACnetID(SubsystemMinBACNetId);
            }

            // A range of 0 to 0 is how GetMinMaxBacNetId marks a type that gets no number.
            if (maxBacNetId == 0 && minBacNetId == 0)
            {
                throw new BelridorException(I18NStringKey.BacNetIdNotSupportedForObjectType);
            }

            object maxBACnetIDInUse = DBNull.Value;

            uint? bacNetReferenceId = bACNetAssignableObject.BACNetIdReference?.Id;

            // Get the max Id inside the BACNetIdDataTable
            if (bacNetReferenceId.HasValue)
            {
                // First pass: edit values of rows under the same reference, of a related type,
                // whose committed number lies inside the range. Max over an empty sequence of
                // objects gives null, and Convert.ToUInt32(null) later yields 0.
                maxBACnetIDInUse = State.BACNetIdDataTable.Rows.OfType<DataRow>()
                    .Where(row =>
                    {
                        if (row.RowState != DataRowState.Deleted && row[BACNetIdReferenceColumnName
                            ] != DBNull.Value)
                        {
                            // First filter them based on BACNetIdReference. BACnetIDReference is notset to null yet
                            // as we havent done an update yet. So we will be using a copy of object inside and using
                            // that to confirm the above value
                            uint idReference = Convert.ToUInt32(row[BACNetIdReferenceColumnName]);
                            if (idReference == bacNetReferenceId && bACNetAssignableObject.RelatedBACNetAssignableObjects.Contains(ConvertToEnum<ObjectType>(row[BACNetAssignableObjectTypeColumnName])))
                            {
                                // Filter the data set further with edit value and range. The min and max value calculated
                                // above will be used for this. This will give us the datarow values where
                                // no bacnet id has been created or the max bacnet ID has been created
                                return Convert.ToUInt32(row[BACNetIdColumnName]) >= minBacNetId && Convert.ToUInt32(row[BACNetIdColumnName]) <= maxBacNetId;
                            }
                        }
                        return false;
                    })
                    .Select(row => row[BACNetIdEditValueColumnName]).Max();

                // Second pass: rows under the same reference that were added during this session
                // (committed value 0) with an edit value at or above the minimum. These numbers
                // are not yet committed, so the first pass cannot see them.
                object maxNewBACnetIDInUse = State.BACNetIdDataTable.Rows.OfType<DataRow>()
                    .Where(row =>
                    {
                        if (row.RowState != DataRowState.Deleted && row[BACNetIdReferenceColumnName
                            ] != DBNull.Value)
                        {
                            // First filter them based on BACNetIdReference. BACnetIDReference is notset to null yet
                            // as we havent done an update yet. So we will be using a copy of object inside and using
                            // that to confirm the above value
                            uint idReference = Convert.ToUInt32(row[BACNetIdReferenceColumnName]);
                            if (idReference == bacNetReferenceId && bACNetAssignableObject.RelatedBACNetAssignableObjects.Contains(ConvertToEnum<ObjectType>(row[BACNetAssignableObjectTypeColumnName]))
                                    && Convert.ToUInt32(row[BACNetIdEditValueColumnName]) >= minBacNetId && Convert.ToUInt32(row[BACNetIdColumnName]) <= maxBacNetId)
                            {
                                return Convert.ToUInt32(row[BACNetIdColumnName])==0;
                            }
                        }
                        return false;
                    })
                    .Select(row => row[BACNetIdEditValueColumnName]).Max();
                if (maxNewBACnetIDInUse != null)
                {
                    // If the first pass found nothing (0), the new-row maximum is used; otherwise
                    // the larger of the two wins. For example, 5 committed and 7 pending gives 7,
                    // so the next proposal is 8.
                    maxBACnetIDInUse = Convert.ToUInt32(maxBACnetIDInUse) == 0 ? maxNewBACnetIDInUse : ((long)maxNewBACnetIDInUse > (long)maxBACnetIDInUse ? maxNewBACnetIDInUse : maxBACnetIDInUse);
                }
            }
            else if (bACNetAssignableObject.BacnetGroupObjectType == ObjectType.Area)
            {
                // Special case: If the object is an area, compare the max values of both areas
                // and processors since area numbering and processor numbering share the same pool of instances
                maxBACnetIDInUse = State.BACNetIdDataTable.Compute(
                    string.Format(CultureInfo.InvariantCulture, "Max({0})", BACNetIdEditValueColumnName),
                    string.Format(CultureInfo.InvariantCulture, "{0} In ({1}, {2})", BACNetAssignableObjectTypeColumnName, Convert.ToInt32(bACNetAssignableObject.BacnetGroupObjectType), Convert.ToInt32(ObjectType.Processor)));
            }
            else
            {
                // Compute returns DBNull when no row of the group type exists, and DBNull leads to
                // the first number in range below.
                maxBACnetIDInUse = State.BACNetIdDataTable.Compute(
                    string.Format(CultureInfo.InvariantCulture, "Max({0})", BACNetIdEditValueColumnName), 
                    string.Format(CultureInfo.InvariantCulture, "{0} = {1}", BACNetAssignableObjectTypeColumnName, Convert.ToInt32(bACNetAssignableObject.BacnetGroupObjectType)));
            }

            // Both DBNull and 0 mean nothing of this group is numbered yet.
            if (maxBACnetIDInUse is not DBNull && Convert.ToUInt32(maxBACnetIDInUse) != NotApplicable)
            {
                nextAvailableBacNetId = GetNextAvailableBACnetID(bACNetAssignableObject, minBacNetId, maxBacNetId, Convert.ToUInt32(maxBACnetIDInUse), bacNetReferenceId);
            }
            else
            {
                nextAvailableBacNetId = firstBACnetIDinRange;
            }

            return nextAvailableBacNetId;
        }

        /// <summary>
        /// Steps from the last used number by the type's increment and wraps to the minimum exactly
        /// at max + increment. It keeps stepping while the number is taken by any row under the
        /// same reference, or by any row at all when there is no reference. Coming back to the
        /// start means the range is full: devices then get 0 and other types throw.
        /// </summary>
        private uint GetNextAvailableBACnetID(IBACNetAssignableObject bACNetAssignableObject, uint minBacNetId, uint maxBacNetId, uint lastUsedBACnetID, uint? bacNetReferenceId)
        {
            uint nextAvailableBacNetId;
            uint incrementValue = GetIncrementValue(bACNetAssignableObject.ObjectType);
            nextAvailableBacNetId = lastUsedBACnetID + incrementValue;
            // If next Id is out of range of minBacnetId and MaxBacNetId
            if (nextAvailableBacNetId == maxBacNetId + incrementValue)
            {
                nextAvailableBacNetId = minBacNetId;
            }

            while (IsBACNetIdInUse(nextAvailableBacNetId, bacNetReferenceId))
            {
                nextAvailableBacNetId = nextAvailableBacNetId + incrementValue;

                if (nextAvailableBacNetId == maxBacNetId + incrementValue)
                {
                    nextAvailableBacNetId = minBacNetId;
                }

                if (nextAvailableBacNetId == lastUsedBACnetID)
                {
                    // Allow the DeviceBase to have a BacNetId of zero
                    if (bACNetAssignableObject is DomainDeviceBase)
                    {
                        nextAvailableBacNetId = NotApplicable;
                        break;
                    }
                    else
                    {
                        throw new BelridorException(I18NStringKey.NoLargerBACnetIdCanBeCreated);
                    }
                }
            }

            return nextAvailableBacNetId;
        }

        /// <summary>
        /// Throws when the type has no range, or when the number lies outside the type's range from
        /// GetMinMaxBacNetId.
        /// </summary>
        private void CheckIfBACNetIDIsInRange(ObjectType objectType, uint newBACNetId)
        {
            uint minBacNetId = NotApplicable;
            uint maxBacNetId = NotApplicable;

            GetMinMaxBacNetId(objectType, out minBacNetId, out maxBacNetId);

            if (maxBacNetId == 0 && minBacNetId == 0)
            {
                throw new BelridorException(I18NStringKey.BacNetIdNotSupportedForObjectType);
            }

            if (newBACNetId < minBacNetId || newBACNetId > maxBacNetId)
            {
                throw new BelridorException(I18NStringKey.AssignedBacNetIdIsOutOfAllowableRange, minBacNetId, maxBacNetId);
            }
        }

        /// <summary>
        /// Same check against the Celsius or Fahrenheit range chosen by the project's temperature
        /// units. The error message quotes that range.
        /// </summary>
        private void CheckIfBACNetIDIsInRangeForSupplyAirTemperatureSensor(uint newBACNetId)
        {
            uint minBacNetId = NotApplicable;
            uint maxBacNetId = NotApplicable;

            GetMinMaxBacNetIdForSupplyAirTemperatureSensor(out minBacNetId, out maxBacNetId);

            if (maxBacNetId == 0 && minBacNetId == 0)
            {
                throw new BelridorException(I18NStringKey.BacNetIdNotSupportedForObjectType);
            }

            if (newBACNetId < minBacNetId || newBACNetId > maxBacNetId)
            {
                throw new BelridorException(I18NStringKey.AssignedBacNetIdIsOutOfAllowableRange, minBacNetId, maxBacNetId);
            }
        }

        /// <summary>
        /// A null object returns false without touching the table. The object's reference, if any,
        /// scopes the duplicate check.
        /// </summary>
        public bool AddBACNetId(IBACNetAssignableObject bACNetAssignableObject, uint bacNetId)
        {
            if (bACNetAssignableObject == null)
            {
                return false;
            }

            uint? bacNetIdReference = bACNetAssignableObject.BACNetIdReference?.Id;

            return AddBACNetId(bACNetAssignableObject.Id, bacNetId, bACNetAssignableObject.ObjectType, bacNetIdReference);
        }

        public bool AddBACNetId(uint bACNetAssignableObjectId, uint bacNetId, ObjectType objectType)
        {
            return AddBACNetId(bACNetAssignableObjectId, bacNetId, objectType, null);
        }

        /// <summary>
        /// Edit mode only. Returns true when the entry was added without a clash. It returns false
        /// when the object already holds a number, in which case nothing changes, and also when
        /// another object of the same type and reference already uses the number. In that second
        /// case the entry is still added, so the clash then shows up in GetDuplicateBACNetIds.
        /// </summary>
        public bool AddBACNetId(uint bACNetAssignableObjectId, uint bacNetId, ObjectType objectType, uint? bacNetIdReference)
        {
            if (this.State.Mode != Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.InViewModeMethodCallingNotPermitted);
            }

            // Dont support adding some duplicated BacNetId
            bool hasAnyDuplicateForBACNetIdToAsign = GetDuplicateBACNetIds(ObjectType.Area).Count != 0 ||
                GetDuplicateBACNetIds(ObjectType.Variable).Count != 0 ||
                GetDuplicateBACNetIds(ObjectType.TimeClock).Count != 0 ||
                GetDuplicateBACNetIds(ObjectType.ProcessorSystem).Count != 0;
            // While a duplicate exists among areas, variables, time clocks or processor systems,
            // no new number may be added at all.
            if (hasAnyDuplicateForBACNetIdToAsign)
            {
                throw new BelridorException(I18NStringKey.CurrentBacNetIdNotValid);
            }

            CheckBACNetIDRange(bACNetAssignableObjectId, bacNetId, objectType);
            // Rows with edit value 0 count as not in use, so a removed object can be added again
            // in the same session.
            if (!IsBACNetAssignableObjectInUse(bACNetAssignableObjectId))
            {
                // Checked before AddEntry, so the object does not collide with its own new row.
                bool hasDuplicateBacNetId = IsBACNetIdInUse(bacNetId, objectType, bacNetIdReference);
                State.AddEntry(bACNetAssignableObjectId, bacNetId, objectType, bacNetIdReference);
                State.IsDirty = true;

                return !hasDuplicateBacNetId;
            }

            return false;
        }

        /// <summary>
        /// Loads the table if needed. ClearBACNetIds throws unless an edit session is open, so this
        /// must run inside BeginEdit and EndEdit.
        /// </summary>
        public void Clear()
        {
            if (State.BACNetIdDataRows.Count > 0)
            {
                State.ClearBACNetIds();
                State.IsDirty = true;
            }
        }

        public ReadOnlyCollection<uint?> GetBACNetAssignableObjectId(uint bacNetId, ObjectType objectType)
        {
            return GetBACNetAssignableObjectId(bacNetId, objectType, null);
        }

        public int GetBaseAddress()
        {
            return BaseAddress;
        }

        /// <summary>
        /// Full prefix for numbers: base 176 gives 1,760,000.
        /// </summary>
        public long GetFullBaseAddress()
        {
            return ((long)BaseAddress * BACnetIDMagicalFactor);
        }

        /// <summary>
        /// Returns the ids of every object holding this number for the type, optionally limited to
        /// one reference, or null when none does.
        /// </summary>
        public ReadOnlyCollection<uint?> GetBACNetAssignableObjectId(uint bacNetId, ObjectType objectType, uint? bacNetIdReference)
        {
            DataRow[] dataRows = null;

            if (bacNetIdReference.HasValue)
            {
                dataRows = State.GetBacNetIdDataRowFromBacNetId(bacNetId, objectType, bacNetIdReference.Value);
            }
            else
            {
                dataRows = State.GetBacNetIdDataRowFromBacNetId(bacNetId, objectType);
            }

            if (dataRows == null)
            {
                return null;
            }

            return State.GetBACNetAssignableObjectIdFromDataRows(dataRows);
        }

        /// <summary>
        /// Zones and shade groups get numbers computed from their own number, and only while their
        /// parent holds a number; nothing is read from the table for them. All other objects are
        /// looked up by id in the current mode, and edit value 0 gives null.
        /// </summary>
        public uint? GetBACNetId(IBACNetAssignableObject bACNetAssiganleObject)
        {
            if (bACNetAssiganleObject == null)
            {
                return null;
        }
            switch (bACNetAssiganleObject.ObjectType)
            {
                case ObjectType.Zone:
                case ObjectType.ZoneObisolete:
                    uint? bacnetId = null;
                    Zone zone = bACNetAssiganleObject as Zone;
                    // A zone whose control type is not whitelisted, or whose parent has no number,
                    // gets null.
                    if (State.ControlTypeAllowsBacNetId(zone.ControlType) &&
                        ((DomainControlBase)zone.BelridorParent).HasBACNetId)
                    {
                        if (zone.ControlType == ControlType.MOTORIZED)
                        {
                            bacnetId = MotorZoneBACNetIdBase + zone.ZoneNumber;
                        }
                        else if (zone.ControlType == ControlType.TunableWhite)
                        {
                            bacnetId = WhiteTuneableZoneMinBacNetId + zone.ZoneNumber;
                        }
                        else
                        {
                            bacnetId = ZoneBACNetIdBase + zone.ZoneNumber;
                        }
                    }
                    return bacnetId;

                case ObjectType.ShadeGroup:
                    ShadeGroup? shadeGroup = bACNetAssiganleObject as ShadeGroup;
                    if (shadeGroup != null && ((DomainControlBase)shadeGroup.BelridorParent).HasBACNetId)
                    {
                        return ShadeGroupBACNetIdBase + shadeGroup.ShadeGroupNumber;
                    }
                    return null;
            }

            DataRow dataRow = State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssiganleObject.Id);

            if (dataRow == null)
            {
                return null;
            }
            else
            {
                return State.GetBACNetIdFromDataRow(dataRow);
            }
        }

        /// <summary>
        /// Only Zone and ShadeGroup are fetched and computed; every other type, including the
        /// legacy zone type, is looked up in the table.
        /// </summary>
        public uint? GetBACNetId(uint bACNetAssignableObjectId, ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Zone:
                    Zone zone = Zone.Fetch(bACNetAssignableObjectId);
                    return GetBACNetId(zone);

                case ObjectType.ShadeGroup:
                    ShadeGroup shadeGroup = ShadeGroup.Fetch(bACNetAssignableObjectId);
                    return GetBACNetId(shadeGroup);
            }

            DataRow dataRow = State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssignableObjectId);

            if (dataRow == null)
            {
                return null;
            }
            else
            {
                return State.GetBACNetIdFromDataRow(dataRow);
            }
        }
       
        public bool IsBACNetAssignableObjectInUse(IBACNetAssignableObject bACNetAssiganleObject)
        {
            if (bACNetAssiganleObject == null)
            {
                return false;
            }

            return IsBACNetAssignableObjectInUse(bACNetAssiganleObject.Id);
        }

        /// <summary>
        /// An object counts as in use when it has a live row. In Edit mode that means an edit value
        /// other than 0.
        /// </summary>
        public bool IsBACNetAssignableObjectInUse(uint bACNetAssignableObjectId)
        {
            return State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssignableObjectId) != null;
        }

        public bool IsBACNetIdInUse(uint bacNetId, ObjectType objectType)
        {
            return IsBACNetIdInUse(bacNetId, objectType, null);
        }

        /// <summary>
        /// A number is in use when a row of the same type holds it, also under the same reference
        /// when one is given.
        /// </summary>
        public bool IsBACNetIdInUse(uint bacNetId, ObjectType objectType, uint? bacNetIdReference)
        {
            DataRow[] dataRows = null;

            if (bacNetIdReference.HasValue)
            {
                dataRows = State.GetBacNetIdDataRowFromBacNetId(bacNetId, objectType, bacNetIdReference.Value);
            }
            else
            {
                dataRows = State.GetBacNetIdDataRowFromBacNetId(bacNetId, objectType);
            }

            return dataRows != null;
        }

        /// <summary>
        /// Ignores object type. Without a reference any row holding the number counts, and with one
        /// only rows under that reference count.
        /// </summary>
        public bool IsBACNetIdInUse(uint bacNetId, uint? bacNetIdReference)
        {
            DataRow[] dataRows = null;

            if (bacNetIdReference.HasValue)
            {
                dataRows = State.GetBacNetIdDataRowFromBacNetId(bacNetId, bacNetIdReference.Value);
            }
            else
            {
                dataRows = State.GetBacNetIdDataRowFromBacNetId(bacNetId);
            }

            return dataRows != null;
        }

        public void RemoveBACNetAssignableObject(IBACNetAssignableObject bACNetAssignableObject)
        {
            if (bACNetAssignableObject != null)
            {
                RemoveBACNetAssignableObject(bACNetAssignableObject.Id);
            }
        }

        /// <summary>
        /// In Edit mode, a row added this session is removed outright, and a loaded row gets edit
        /// value 0, so EndEdit deletes it and CancelEdit restores it. Outside Edit mode the row is
        /// marked Deleted and disappears when Save accepts changes. A second call finds no live row
        /// and changes nothing.
        /// </summary>
        public void RemoveBACNetAssignableObject(uint bACNetAssignableObjectId)
        {
            DataRow dataRow = State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssignableObjectId);
            if (dataRow != null)
            {
                if (this.State.Mode == Mode.Edit)
                {
                    if (dataRow.RowState == DataRowState.Added && Convert.ToUInt32(dataRow[BACNetIdColumnName]) == NotApplicable)
                    {
                        State.BACNetIdDataTable.Rows.Remove(dataRow);
                    }
                    else
                    {
                        dataRow[BACNetIdEditValueColumnName] = NotApplicable;
                    }
                }
                else
                {
                    dataRow.Delete();
                }
                State.IsDirty = true;
            }
        }

        /// <summary>
        /// Drops the loaded data and any unsaved edits. The next access to State reloads from the
        /// database.
        /// </summary>
        public void Reset()
        {
            if (state != null)
            {
                State.DataSet.Dispose();
                state = null;
            }
            isBACnetIDSupported = true;
        }

        /// <summary>
        /// Does nothing when the table was never loaded or nothing changed. Calling it during an
        /// edit session throws from SaveBACNetIdDataTable.
        /// </summary>
        public void Save()
        {
            if (state != null && State.IsDirty)
            {
                State.SaveBACNetIdDataTable();
                State.IsDirty = false;
            }
        }

        /// <summary>
        /// Objects tied to a reference area take the area-wide route, which checks duplicates only
        /// under that reference and skips the cross-type rules below.
        /// </summary>
        public bool UpdateBACNetId(IBACNetAssignableObject bACNetAssignableObject, uint newBACNetId)
        {
            if (bACNetAssignableObject == null)
            {
                return false;
            }

            IBACNetAssignableObject bacNetIdReference = bACNetAssignableObject.BACNetIdReference;
            if (bacNetIdReference != null)
            {
                return UpdateBACNetIdForAreaWideObjects(bACNetAssignableObject.Id, newBACNetId, bACNetAssignableObject.ObjectType, bacNetIdReference.Id);
            }
            else
            {
                return UpdateBACNetId(bACNetAssignableObject.Id, newBACNetId, bACNetAssignableObject.ObjectType);
            }
        }

        /// <summary>
        /// Edit mode only. Unless the update rule is suppressed, it refuses while another checked
        /// type has duplicates, and refuses numbers already used anywhere for the types listed in
        /// IsBacnetIdToUpdateAvailable. It then writes the edit value and returns true, or false
        /// when the number clashes within the same type or the object has no live row.
        /// </summary>
        public bool UpdateBACNetId(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType)
        {
            IList<ObjectType> objectTypeToVerifyForDuplicate;

            if (State.Mode != Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.SaveModeIsRequiredForEditMode);
            }

            if (State.SuppressUpdateRule != true)
            {
                // The type being updated is excluded here because its own duplicates are handled
                // below, where fixing one of them is allowed.
                objectTypeToVerifyForDuplicate = objectTypeToVerifyDuplicate.Where(type => type != objectType).ToList();
                foreach (ObjectType objType in objectTypeToVerifyForDuplicate)
                {
                    // Dont support adding some duplicated BacNetId
                    if (GetDuplicateBACNetIds(objType).Count > 0)
                    {
                        throw new BelridorException(I18NStringKey.CurrentBacNetIdNotValid);
                    }
                }

                if (!IsBacnetIdToUpdateAvailable(newBACNetId, objectType))
                {
                    throw new BelridorException(I18NStringKey.BacnetIdToUpdateNotAvailable, newBACNetId);
                }
            }

            DataRow dataRow = State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssignableObjectId);
            if (dataRow != null)
            {
                CheckBACNetIDRange(bACNetAssignableObjectId, newBACNetId, objectType);
                bool hasDuplicateBacNetId = IsBACNetIdInUse(newBACNetId, objectType);
                // Duplicates are computed before the new value is written, so they describe the
                // state before this update.
                Dictionary<uint, IList<uint>> duplicateBacNetIDs = GetDuplicateBACNetIds(objectType);

                if (State.SuppressUpdateRule != true)
                {
                    // Without duplicates the current values are saved as the last valid set. With
                    // duplicates, only an object that is part of one may change, so a bad state
                    // can be repaired but not spread.
                    if (duplicateBacNetIDs.Count == 0)
                    {
                        State.SaveLastValidBacNetIds();
                    }
                    else if (!State.BACNetAssignableObjectHaveDuplicateBacNetId(bACNetAssignableObjectId, duplicateBacNetIDs))
                    {
                        throw new BelridorException(I18NStringKey.CurrentBacNetIdNotValid);
                    }
                }

                // When the clashing number is already this object's own, nothing is written and
                // false is returned. Otherwise the clashing number is written anyway and false
                // reports the clash.
                if (hasDuplicateBacNetId)
                {
                    if (!GetBACNetAssignableObjectId(newBACNetId, objectType).Contains(bACNetAssignableObjectId))
                    {
                        State.SetBACNetIdInDataRow(dataRow, newBACNetId);
                        State.IsDirty = true;
                        return !hasDuplicateBacNetId;
                    }
                }
                else
                {
                    State.SetBACNetIdInDataRow(dataRow, newBACNetId);
                    State.IsDirty = true;
                }
                return !hasDuplicateBacNetId;
            }

            return false;
        }

        /// <summary>
        /// For areas, time clocks, time clock events, processors, variables and processor systems,
        /// the number must be free across every type and reference. Every other type passes here
        /// and relies on the same-type check in UpdateBACNetId.
        /// </summary>
        private bool IsBacnetIdToUpdateAvailable(uint newBACNetId, ObjectType objectType)
        {
            bool result = true;
            switch (objectType)
            {
                case ObjectType.Area:
                case ObjectType.TimeClock:
                case ObjectType.TimeClockEvent:
                case ObjectType.Processor:
                case ObjectType.Variable:
                case ObjectType.ProcessorSystem:
                    result = !IsBACNetIdInUse(newBACNetId, null);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Readonly mode only. Writes the committed column directly and does not set IsDirty, so
        /// Save stores the change only if something else has marked the state dirty.
        /// </summary>
        public bool UpdateBACNetIdInternally(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType)
        {
            if (State.Mode != Mode.Readonly)
            {
                throw new BelridorException(I18NStringKey.SaveModeIsNotRequiredForEditMode);
            }
            DataRow dataRow = State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssignableObjectId);
            if (dataRow != null)
            {
                dataRow[BACNetIdColumnName] = newBACNetId;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps object id to object type for every live row. In Edit mode, rows with edit value 0
        /// are skipped. The unique object-id constraint keeps Add from meeting the same key twice.
        /// </summary>
        public Dictionary<uint, ObjectType> GetDomainObjectList()
        {
            Dictionary<uint, ObjectType> domainObjectList = new Dictionary<uint, ObjectType>();

            foreach (DataRow dataRow in State.BACNetIdDataRows)
            {
                if (dataRow.RowState != DataRowState.Deleted)
                {
                    if (State.Mode == Mode.Edit)
                    {
                        if (Convert.ToUInt32(dataRow[BACNetIdEditValueColumnName]) != NotApplicable)
                        {
                            domainObjectList.Add(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]), ConvertToEnum<ObjectType>(dataRow[BACNetAssignableObjectTypeColumnName]));
                        }
                    }
                    else
                    {
                        domainObjectList.Add(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]), ConvertToEnum<ObjectType>(dataRow[BACNetAssignableObjectTypeColumnName]));
                    }
                }
            }
            return domainObjectList;
        }

        /// <summary>
        /// Calling it again during a session does nothing. The new columns start as copies of the
        /// committed number, and rows added later get their edit value from AddEntry.
        /// </summary>
        public void BeginEdit()
        {
            if (State.Mode == Mode.Edit)
            {
                return;
            }

            DataColumn editValue = new DataColumn(BACNetIdEditValueColumnName, typeof(long));
            DataColumn lastValidValue = new DataColumn(BACNetIdLastValidValueColumnName, typeof(long));
            State.BACNetIdDataTable.Columns.Add(editValue);
            State.BACNetIdDataTable.Columns.Add(lastValidValue);

            foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted)
                {
                    dataRow[BACNetIdEditValueColumnName] = dataRow[BACNetIdColumnName];
                    dataRow[BACNetIdLastValidValueColumnName] = dataRow[BACNetIdColumnName];
                }
            }
            isDirtyBeforeEdit = State.IsDirty;
            State.Mode = Mode.Edit;
        }

        /// <summary>
        /// Commits the session. Rows with edit value 0 are deleted, and the remaining rows without
        /// a reference are checked so that no two rows of one type share an edit value. The edit
        /// values are then copied into the committed column and the working columns are dropped.
        /// Callers set IsDirty themselves.
        /// </summary>
        public void EndEdit()
        {
            if (State.Mode != Mode.Edit)
            {
                return;
            }

            // DataTable.Select skips rows already marked Deleted, so only live rows with edit
            // value 0 are collected here.
            DataRow[] removedRows = State.BACNetIdDataTable.Select(string.Format("{0} = 0", BACNetIdEditValueColumnName));

            if (removedRows != null && removedRows.Length > 0)
            {
                for (int i = removedRows.Length - 1; i >= 0; i--)
                {
                    removedRows[i].Delete();
                }
            }

            Dictionary<ObjectType, Dictionary<long, long>> objectsWithNameToBACnetIdDictionary = new Dictionary<ObjectType, Dictionary<long, long>>();
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach (DataRow row in State.BACNetIdDataTable.Rows)
                {
                    try
                    {
                        if (row.RowState != DataRowState.Deleted && row[BACNetIdReferenceColumnName] == DBNull.Value)
                        {
                            if (!objectsWithNameToBACnetIdDictionary.ContainsKey(ConvertToEnum<ObjectType>(row[BACNetAssignableObjectTypeColumnName])))
                            {
                                objectsWithNameToBACnetIdDictionary.Add(ConvertToEnum<ObjectType>(row[BACNetAssignableObjectTypeColumnName]), new Dictionary<long, long>());
                            }
                            // Dictionary.Add throws ArgumentException when two rows of one type
                            // share an edit value, and that exception surfaces as
                            // BelridorInvalidArgumentException. A DBNull edit value fails the long
                            // cast with InvalidCastException. Either way the method leaves before
                            // the copy below, so the session stays in Edit mode with the zero rows
                            // already deleted.
                            objectsWithNameToBACnetIdDictionary[ConvertToEnum<ObjectType>(row[BACNetAssignableObjectTypeColumnName])].Add((long)row[BACNetIdEditValueColumnName], (long)row[BACNetAssignableObjectIdColumnName]);
                            stringBuilder.AppendLine($"BACnet Id updated successfully for Object Id: {row[BACNetAssignableObjectIdColumnName]} with BACnet Id: {row[BACNetIdColumnName]}");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex is InvalidCastException)
                        {
                            stringBuilder.AppendLine($"Invalid cast exception while updating BACnet ID for Object Id: {row[BACNetAssignableObjectIdColumnName]} with BACnet Id: {row[BACNetIdColumnName]}. Error Message: {ex.Message}");
                        }
                        Log.LogInformation("{Logs}", stringBuilder.ToString());
                        throw;
                    }
                }
                Log.LogInformation("{Logs}", stringBuilder.ToString());
            }
            catch (ArgumentException e)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DebugMessage, e);
            }


            // Rows tied to a reference are not checked above, but they are still committed here.
            foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted)
                {
                    dataRow[BACNetIdColumnName] = dataRow[BACNetIdEditValueColumnName];
                }
            }
            State.Mode = Mode.Readonly;

            State.BACNetIdDataTable.Columns.Remove(BACNetIdEditValueColumnName);
            State.BACNetIdDataTable.Columns.Remove(BACNetIdLastValidValueColumnName);
        }

        /// <summary>
        /// Rows with committed value 0 were added during this session, so they are removed. Every
        /// other row keeps its committed value, and the edit values disappear with their columns.
        /// The dirty flag returns to its value from before the session.
        /// </summary>
        public void CancelEdit()
        {
            if (State.Mode != Mode.Edit)
            {
                return;
            }

            DataRow[] removedRows = State.BACNetIdDataTable.Select(string.Format("{0} = 0", BACNetIdColumnName));

            if (removedRows != null && removedRows.Length > 0)
            {
                foreach (DataRow dataRow in removedRows)
                {
                    State.BACNetIdDataTable.Rows.Remove(dataRow);
                }
            }

            State.IsDirty = isDirtyBeforeEdit;
            State.Mode = Mode.Readonly;

            State.BACNetIdDataTable.Columns.Remove(BACNetIdEditValueColumnName);
            State.BACNetIdDataTable.Columns.Remove(BACNetIdLastValidValueColumnName);
        }

        /// <summary>
        /// Groups the live objects of one type by their current number and keeps only numbers held
        /// by two or more objects. Outside Edit mode the result is always empty. Example: objects
        /// 11→1002, 12→1002, 13→1003 give {1002: [11, 12]}.
        /// </summary>
        public Dictionary<uint, IList<uint>> GetDuplicateBACNetIds(ObjectType objectType)
        {
            Dictionary<uint, IList<uint>> duplicateIds = new Dictionary<uint, IList<uint>>();
            if (State.Mode != Mode.Edit)
            {
                return duplicateIds;
            }

            Dictionary<uint, ObjectType> domainObjectslist = GetDomainObjectList();
            List<uint> valuesToRemove = new List<uint>();
            List<uint> objectList = null;
            uint bacNetId = NotApplicable;

            foreach (KeyValuePair<uint, ObjectType> keyValuePair in domainObjectslist)
            {
                if (keyValuePair.Value == objectType)
                {
                    // Goes through GetBACNetId, so zone and shade-group numbers are computed while
                    // others come from the edit column.
                    bacNetId = GetBACNetId(keyValuePair.Key, objectType).Value;
                    if (duplicateIds.ContainsKey(bacNetId))
                    {
                        objectList = (List<uint>)duplicateIds[bacNetId];
                        // valuesToRemove ends up holding only numbers seen exactly once, and those
                        // are deleted from the result afterwards.
                        valuesToRemove.Remove(bacNetId);
                    }
                    else
                    {
                        objectList = new List<uint>();
                        duplicateIds.Add(bacNetId, objectList);
                        valuesToRemove.Add(bacNetId);
                    }

                    objectList.Add(keyValuePair.Key);
                }
            }

            foreach (uint key in valuesToRemove)
            {
                duplicateIds.Remove(key);
            }

            return duplicateIds;
        }

        /// <summary>
        /// Not allowed during an edit session, because the report reads committed numbers from the
        /// domain objects. The same DataSet instance is returned on every call, so a data set
        /// returned earlier is refilled in place.
        /// </summary>
        public DataSet GetReportData()
        {
            if (State.Mode == Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.InEditModeMethodCallingNotPermitted);
            }

            this.currentDomain = Project.Fetch().GetDomains()[0];

            if (State.ReportDataSet == null)
            {
                State.CreateReportDataSet();
            }
            else
            {
                State.ReportDataTable.Rows.Clear();
                State.NetworkSettingsReportDataTable.Rows.Clear();
                State.DynamicObjectReportDataTable.Rows.Clear();
            }

            // Fill order: network settings, then areas, then processors, then dynamic objects.
            // Area rows therefore come before processor rows in the shared table.
            State.AddProcessorNetworkSettingsToDataTable();
            State.AddAllAreasAndDescendantsToReportTable(currentDomain.RootArea);
            State.AddProcessorsToReportTable();
            State.AddDynamicObjectsToReportTable(currentDomain.RootArea);

            return State.ReportDataSet;
        }

        private uint GetIncrementValue(ObjectType objectType)
        {
            uint incrementValue = defaultIncrementValue;
            if (objectType == ObjectType.HVACZone)
            {
                incrementValue = hvacZoneIncrementValue;
            }
            return incrementValue;
        }

        /// <summary>
        /// Types not listed here get 0 to 0, which callers treat as "no number supported". Areas,
        /// processor systems and processors share one wide range because their full numbers carry
        /// the base-address prefix.
        /// </summary>
        public void GetMinMaxBacNetId(ObjectType objectType, out uint minBacNetId, out uint maxBacNetId)
        {
            uint minValue = 0;
            uint maxValue = 0;
            switch (objectType)
            {
                case ObjectType.Area:
                case ObjectType.ProcessorSystem:
                case ObjectType.Processor:
                    minValue = SubsystemMinBACNetId;
                    maxValue = maxAllowableBacNetId;
                    break;

                case ObjectType.TimeClock:
                    minValue = TimeClockMinBACNetId;
                    maxValue = TimeClockMaxBACNetId;
                    break;

                case ObjectType.Variable:
                    minValue = VariableMinBACNetId;
                    maxValue = VariableMaxBACNetId;
                    break;

                case ObjectType.NonDimmingZone:
                case ObjectType.NonDimmingSensorSystem:
                case ObjectType.DaylightSensor:
                    minValue = DaylightingSensorConnectionMinBacNetId;
                    maxValue = DaylightingSensorConnectionMaxBacNetId;

                    break;

                case ObjectType.PartitionWall:
                    minValue = PartitionWallMinBacNetId;
                    maxValue = PartitionWallMaxBacNetId;
                    break;

                case ObjectType.Switch:
                case ObjectType.VirtualSwitch:
                case ObjectType.NonMotorizedZone:
                    minValue = DeviceMinBacNetId;
                    maxValue = DeviceMaxBacNetId;

                    break;

                case ObjectType.TimeClockEvent:
                    minValue = TimeClockEventMinBacNetId;
                    maxValue = TimeClockEventMaxBacNetId;
                    break;

                case ObjectType.HVACZone:
                    minValue = HVACZoneMinBacNetID;
                    maxValue = HVACZoneMaxBacNetID;
                    break;
            }

            minBacNetId = minValue;
            maxBacNetId = maxValue;
        }

        /// <summary>
        /// Any unit other than Celsius selects the Fahrenheit range.
        /// </summary>
        public void GetMinMaxBacNetIdForSupplyAirTemperatureSensor(out uint minBacNetId, out uint maxBacNetId)
        {
            if (Project.Fetch().TemperatureUnits == TemperatureUnitType.Celsius)
            {
                minBacNetId = SupplyAirTemperatureSensorMinBacNetIdForCelsius;
                maxBacNetId = SupplyAirTemperatureSensorMaxBacNetIdForCelsius;
            }
            else
            {
                minBacNetId = SupplyAirTemperatureSensorMinBacNetIdForFahrenheit;
                maxBacNetId = SupplyAirTemperatureSensorMaxBacNetIdForFahrenheit;
            }
        }

        /// <summary>
        /// Computes in long before narrowing to uint. Example: base 176 and partial 1001 give 176 ×
        /// 10000 + 1001 = 1,761,001.
        /// </summary>
        public uint GetFullBACnetID(uint partialBACnetId)
        {
            return ((uint)((((long)BaseAddress) * BACnetIDMagicalFactor) + partialBACnetId));
        }

        /// <summary>
        /// Ends an edit session by committing the edit values, and does nothing outside Edit. If
        /// duplicates exist among the checked types, the domain objects of the listed types get
        /// their last valid number pushed back through SetProperty. Unlike EndEdit, rows with edit
        /// value 0 are not deleted and no duplicate check runs.
        /// </summary>
        public void LoadLastValidBacNetIds()
        {
            if (State.Mode != Mode.Edit)
            {
                return;
            }

            // Any UpdateBACNetId call made while this flag is set, including one started by the
            // SetProperty calls below, skips the duplicate and availability rules.
            State.SuppressUpdateRule = true;

            bool hasAnyDuplicateForBACNetIdToAsign = GetDuplicateBACNetIds(ObjectType.Area).Count != 0 ||
               GetDuplicateBACNetIds(ObjectType.Variable).Count != 0 ||
               GetDuplicateBACNetIds(ObjectType.TimeClock).Count != 0 ||
               GetDuplicateBACNetIds(ObjectType.ProcessorSystem).Count != 0;
            if (hasAnyDuplicateForBACNetIdToAsign)
            {
                foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
                {
                    if (dataRow.RowState != DataRowState.Deleted)
                    {
                        if (dataRow[BACNetIdLastValidValueColumnName] != DBNull.Value && !Equals(dataRow[BACNetIdLastValidValueColumnName], dataRow[BACNetIdEditValueColumnName]))
                        {
                            switch (ConvertToEnum<ObjectType>(dataRow[BACNetAssignableObjectTypeColumnName]))
                            {
                                case ObjectType.Area:
                                    Area.Fetch(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]))
                                        .SetProperty(BACNetIdTableName, Convert.ToUInt32(dataRow[BACNetIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.TimeClock:
                                    TimeClock.Fetch(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]))
                                        .SetProperty(BACNetIdTableName, Convert.ToUInt32(dataRow[BACNetIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.Variable:
                                    Variable.Fetch(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]))
                                        .SetProperty(BACNetIdTableName, Convert.ToUInt32(dataRow[BACNetIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.ProcessorSystem:
                                    ProcessorSystem.Fetch(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]))
                                    .SetProperty(BACNetIdTableName, Convert.ToUInt32(dataRow[BACNetIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.Processor:
                                    Processor.Fetch(Convert.ToUInt32(dataRow[BACNetAssignableObjectIdColumnName]))
                                    .SetProperty(BACNetIdTableName, Convert.ToUInt32(dataRow[BACNetIdLastValidValueColumnName]));
                                    break;
                            }
                        }
                        // The committed column takes the edit value whatever happened above, so
                        // the table's own values are kept as they are.
                        dataRow[BACNetIdColumnName] = dataRow[BACNetIdEditValueColumnName];
                    }
                }
            }
            else
            {
                foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
                {
                    if (dataRow.RowState != DataRowState.Deleted)
                    {
                        dataRow[BACNetIdColumnName] = dataRow[BACNetIdEditValueColumnName];
                    }
                }
            }

            State.SuppressUpdateRule = false;
            State.Mode = Mode.Readonly;

            State.BACNetIdDataTable.Columns.Remove(BACNetIdEditValueColumnName);
            State.BACNetIdDataTable.Columns.Remove(BACNetIdLastValidValueColumnName);
        }

        /// <summary>
        /// Any value of 1 or more is valid; there is no upper bound here.
        /// </summary>
        public bool IsBACNetIdValid(uint? bacNetId)
        {
            bool retVal = true;

            // Null and 0 are the invalid Ids
            if (!bacNetId.HasValue || !bacNetId.HasValue || (bacNetId.Value < minAllowableBacNetId))
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Two invalid values count as the same, so null and 0 match. A valid value never matches
        /// an invalid one, and two valid values must be equal. Example: (null, 0) gives true, (5,
        /// null) false, and (5, 5) true.
        /// </summary>
        public bool AreBACNetIdValuesSame(uint? value1, uint? value2)
        {
            bool valuesAreSame = false;
            bool bacnetId1Valid = IsBACNetIdValid(value1);
            bool bacnetId2Valid = IsBACNetIdValid(value2);

            if (bacnetId1Valid == bacnetId2Valid)
            {
                if (!bacnetId1Valid || (value1.Value == value2.Value))
                {
                    valuesAreSame = true;
                }
            }

            return valuesAreSame;
        }

        /// <summary>
        /// Assigns the object's BACnetId property a freshly generated number, or null when the
        /// object may not get one. Generation throws unless an edit session is open.
        /// </summary>
        public void SetBACNetId(IBACNetAssignableObject BACNetAssignableObject, bool hasBACNetId)
        {
            hasBACNetId = hasBACNetId && CanAssignBACnetID(BACNetAssignableObject);

            if (hasBACNetId)
            {
                BACNetAssignableObject.BACNetId = GenerateBACNetId(BACNetAssignableObject);
            }
            else
            {
                BACNetAssignableObject.BACNetId = null;
            }
        }

        /// <summary>
        /// Refuses everything while support is switched off. It also refuses objects whose
        /// reference area has no number, except HVAC zones whose reference is a template area.
        /// </summary>
        private bool CanAssignBACnetID(IBACNetAssignableObject BACNetAssignableObject)
        {
            if (IsBACnetIDSupported)
            {
                bool canAssignBACnetId = true;
                // Verify the BACnetReference is null. Don't allow asigning of BacnetId to sub-BacnetAssignableObjects on a patch proecssor
                // that has its parent area lv network number NOT set.
                IBACNetAssignableObject BACnetIdReference = BACNetAssignableObject.BACNetIdReference;
                if (BACnetIdReference != null && !BACnetIdReference.HasBACNetId)
                {
                    canAssignBACnetId = false;
                }

                if (BACnetIdReference is not null && BACNetAssignableObject.ObjectType == ObjectType.HVACZone)
                {
                    // We check if bacnetReference is Template Area or not. if that's the case then we should allow adding bacnetId on Temp Areas HVACZones.
                    // As generating bacnetId from following points :
                    // 1) Not creating duplicate bacnetId.
                    // 2) Cutting and Pasting the template to a patch area which doesn't holds a PP device.
                    // If we try to generate bacnetId in that scenario we wont be able to do that as parent area doesn't have an Bacnet Id.
                    // Whereas temp areas has that Bacnet Id which can be considered.

                    Area reference = Area.Fetch(BACnetIdReference.Id);

                    if (reference is not null && reference.IsTemplateArea)
                    {
                        canAssignBACnetId = true;
                    }
                }

                return canAssignBACnetId;
            }
            else
            {
                return false;
            }
        }

        public void SetIsBACnetIDSupported(bool supported)
        {
            isBACnetIDSupported = supported;
        }

        /// <summary>
        /// Removes the number for an invalid value (null or 0), updates it when the object already
        /// has one, and adds it otherwise. Returns true after a remove or an add and false after an
        /// update or no change. The results of the inner update and add are ignored.
        /// </summary>
        public bool AssignBACNetId(IBACNetAssignableObject bACNetAssignableObject, uint? value)
        {
            bool idWasGenerated = false;

            if (!IsBACNetIdValid(value))
            {
                if (bACNetAssignableObject.HasBACNetId)
                {
                    RemoveBACNetAssignableObject(bACNetAssignableObject);
                    idWasGenerated = true;
                }
            }
            else if (bACNetAssignableObject.HasBACNetId)
            {
                UpdateBACNetId(bACNetAssignableObject, value.Value);
            }
            else
            {
                AddBACNetId(bACNetAssignableObject, value.Value);
                idWasGenerated = true;
            }

            return idWasGenerated;
        }

        /// <summary>
        /// Runs its own edit session. If a session is already open, BeginEdit does nothing but
        /// EndEdit still commits and closes the caller's session. The reference must not be null,
        /// and it is recorded only when the object has a live row by then.
        /// </summary>
        public void SetBACNetIdReference(IBACNetAssignableObject BACNetAssignableObject)
        {
            BeginEdit();
            IBACNetAssignableObject area = BACNetAssignableObject.BACNetIdReference;
            SetBACNetId(BACNetAssignableObject, area.HasBACNetId);
            State.SetBACNetIdRefForAreaWideBACNetAssignableObjects(BACNetAssignableObject.Id, area.Id);
            EndEdit();
        }

        /// <summary>
        /// Duplicates are judged only among rows of the same type under the same reference, so the
        /// same number may repeat under different reference areas. Returns values as UpdateBACNetId
        /// does and needs the edit column, so it must run inside a session.
        /// </summary>
        public bool UpdateBACNetIdForAreaWideObjects(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType, uint bacNetIdReference)
        {
            DataRow dataRow = State.GetBACNetIdDataRowFromBACNetAssignableObjectId(bACNetAssignableObjectId);
            if (dataRow != null)
            {
                CheckBACNetIDRange(bACNetAssignableObjectId, newBACNetId, objectType);
                bool hasDuplicateBacNetId = IsBACNetIdInUse(newBACNetId, objectType, bacNetIdReference);
                if (hasDuplicateBacNetId)
                {
                    if (!GetBACNetAssignableObjectId(newBACNetId, objectType, bacNetIdReference).Contains(bACNetAssignableObjectId))
                    {
                        State.SetBACNetIdInDataRow(dataRow, newBACNetId);
                        State.IsDirty = true;
                        return !hasDuplicateBacNetId;
                    }
                }
                else
                {
                    State.SetBACNetIdInDataRow(dataRow, newBACNetId);
                    State.IsDirty = true;
                }
                return !hasDuplicateBacNetId;
            }

            return false;
        }

        /// <summary>
        /// A sensor group qualifies only when every child sensor has a connection assigned. Any
        /// other sensor is treated as a single Sensor and needs its own connection. Both also need
        /// CanAssignBACNetID.
        /// </summary>
        public void UpdateBACNetIdForPhotoSensorsInArea(IBACNetAssignableObject BACNetIdReference, bool hasBACNetId)
        {
            foreach (SensorBase sensor in ((Area)BACNetIdReference).GetSensorBase())
            {
                if ((sensor is SensorGroup ? ((SensorGroup)sensor).GetChildSensors().All(s => s.SensorConnectionAssignedTo != null) : ((Sensor)sensor).SensorConnectionAssignedTo != null) && sensor.CanAssignBACNetID)
                {
                    sensor.HasBACNetId = hasBACNetId;
                    State.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Sets the flag on every controllable device of the area. The devices' own property
        /// setters decide what that does to the table.
        /// </summary>
        public void UpdateBACNetIdForDevicesInArea(IBACNetAssignableObject BACNetIdReference, bool hasBACNetId)
        {
            foreach (DomainDeviceBase device in ((Area)BACNetIdReference).GetAllControllableDevices())
            {
                device.HasBACNetId = hasBACNetId;
                State.IsDirty = true;
            }
        }

        public void UpdateBACNetIdForPartitionWallsInArea(IBACNetAssignableObject BACNetIdReference, bool hasBACnetId)
        {
            foreach (PartitionWallAreaAssociation partitionWall in ((Area)BACNetIdReference).GetAssignedPartitionWallAreaAssociations())
            {
                partitionWall.HasBACNetId = hasBACnetId;
                State.IsDirty = true;
            }
        }

        /// <summary>
        /// Only clears numbers; HVAC zones are never given numbers from here.
        /// </summary>
        public void RemoveBACNetIdForHVACZonesInArea(IBACNetAssignableObject BACNetIdReference)
        {
            Area area = (Area)BACNetIdReference;

            foreach (Zone hvacZones in State.GetAllHVACZones(area))
            {
                hvacZones.HasBACNetId = false;
                State.IsDirty = true;
            }
        }

        /// <summary>
        /// Parses the cell's text. Type cells hold numbers, and Enum.Parse accepts a numeric string
        /// such as "3" as that enum value.
        /// </summary>
        private T ConvertToEnum<T>(object objectToConvert)
        {
            return (T)Enum.Parse(typeof(T), objectToConvert.ToString());
        }

        /// <summary>
        /// Re-prefixes every full number with the current base address inside its own session and
        /// marks the state dirty. Only rows without a reference and of types that support full
        /// numbers are touched. The domain's base address must already be changed before this runs.
        /// </summary>
        public void UpdateBACnetIDsOnBaseAddressChange()
        {
            BeginEdit();

            foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted
                    && dataRow[BACNetIdReferenceColumnName] == DBNull.Value
                    && ConvertToEnum<ObjectType>(dataRow[BACNetAssignableObjectTypeColumnName]).DoesSupportFullBACNetID())
                {
                    uint newBACnetID = GetUpdatedBACnetID(Convert.ToUInt32(dataRow[BACNetIdEditValueColumnName]));
                    dataRow[BACNetIdEditValueColumnName] = newBACnetID;
                }
            }

            EndEdit();
            State.IsDirty = true;
        }

        /// <summary>
        /// Adds the given value to the stored numbers as is, without multiplying it. For example,
        /// baseAddress 1,760,000 turns a stored 1001 into 1,761,001.
        /// </summary>
        public void UpdateBACnetIDForOldDatabases(uint baseAddress)
        {
            BeginEdit();
            uint updatedBACnetID;

            foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted
                    && dataRow[BACNetIdReferenceColumnName] == DBNull.Value
                    && ConvertToEnum<ObjectType>(dataRow[BACNetAssignableObjectTypeColumnName]).DoesSupportFullBACNetID())
                {
                    updatedBACnetID = baseAddress + Convert.ToUInt32(dataRow[BACNetIdEditValueColumnName]);
                    dataRow[BACNetIdEditValueColumnName] = updatedBACnetID;
                }
            }

            EndEdit();
            State.IsDirty = true;
        }

        /// <summary>
        /// Keeps the last four digits and swaps the prefix. Example: 1,761,001 with a new base of
        /// 200 gives 1001 and then 2,001,001.
        /// </summary>
        private uint GetUpdatedBACnetID(uint BACnetIDToUpdate)
        {
            uint partialBACnetId = BACnetIDToUpdate % BACnetIDMagicalFactor;
            return ((uint)(((long)BaseAddress * BACnetIDMagicalFactor) + partialBACnetId));
        }

        /// <summary>
        /// Renumbers every object that held a number, in a fixed order: processor systems, time
        /// clocks, variables, time clock events, areas depth-first, then processors. Each pass
        /// continues after the highest number already handed out, so the order decides the
        /// numbering. The base address is reset to 176 first, and rows tied to a reference keep
        /// their numbers.
        /// </summary>
        public void ReGenerateAllBACnetIDs()
        {
            BeginEdit();

            // Taken before the reset below, because the list is built from live edit values.
            allDomainObjectWithBACNetID = GetDomainObjectList();

            ResetAllBACNetIdsBeforeRegeneration();

            currentDomain = Project.Fetch().GetDomains()[0];

            currentDomain.BaseAddress = BACNetBaseInstance;

            foreach (ProcessorSystem processorSystem in currentDomain.GetChildProcessorSystems())
            {
                if (allDomainObjectWithBACNetID.ContainsKey(processorSystem.Id))
                {
                    GenerateAndAssignBACnetId(processorSystem);
                }
            }

            foreach (TimeClock timeClock in currentDomain.ObservableTimeClocks)
            {
                if (allDomainObjectWithBACNetID.ContainsKey(timeClock.Id))
                {
                    GenerateAndAssignBACnetId(timeClock);
                }
            }

            foreach (Variable variable in GetVariables())
            {
                if (allDomainObjectWithBACNetID.ContainsKey(variable.Id))
                {
                    GenerateAndAssignBACnetId(variable);
                }
            }

            foreach (TimeClockEvent timeClockEvent in currentDomain.ObservableTimeClocks.SelectMany(tc => tc.ObservableTimeClockEvents))
            {
                if (allDomainObjectWithBACNetID.ContainsKey(timeClockEvent.Id))
                {
                    GenerateAndAssignBACnetId(timeClockEvent);
                }
            }

            ReGenerateBACNetIdsForArea(currentDomain.RootArea);

            foreach (Processor processor in Project.Fetch().GetRootArea().GetAllProcessors())
            {
                if (allDomainObjectWithBACNetID.ContainsKey(processor.Id))
                {
                    GenerateAndAssignBACnetId(processor);
                }
            }

            EndEdit();
            State.IsDirty = true;
        }

        /// <summary>
        /// In a processor-system hierarchy the variables come from the first processor system of
        /// the first domain; otherwise from the domain itself.
        /// </summary>
        private ReadOnlyCollection<Variable> GetVariables()
        {
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                return Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].GetChildVariables();
            }
            else
            {
                return Project.Fetch().GetDomains()[0].GetChildVariables();
            }
        }

        /// <summary>
        /// Sets the edit values to DBNull rather than 0. Max and Compute ignore DBNull, so
        /// generation starts again from the first number in each range, while the rows stay live
        /// and are not deleted by EndEdit.
        /// </summary>
        private void ResetAllBACNetIdsBeforeRegeneration()
        {
            foreach (DataRow dataRow in State.BACNetIdDataTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted && dataRow[BACNetIdReferenceColumnName] == DBNull.Value)
                {
                    dataRow[BACNetIdEditValueColumnName] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Unlike the report walk, this recursion also enters template areas.
        /// </summary>
        private void ReGenerateBACNetIdsForArea(Area area)
        {
            if (allDomainObjectWithBACNetID.ContainsKey(area.Id))
            {
                GenerateAndAssignBACnetId(area);
            }

            foreach (Area childArea in area.GetAreas())
            {
                ReGenerateBACNetIdsForArea(childArea);
            }
        }

        /// <summary>
        /// Uses the unfiltered lookup because the edit value may be DBNull during regeneration.
        /// Expects a row to exist, as the snapshot check guarantees, and writes the edit value
        /// directly without the update rules.
        /// </summary>
        private void GenerateAndAssignBACnetId(IBACNetAssignableObject bACNetAssignableObject)
        {
            DataRow bacNetIdDataRow = State.GetDataRowFromBACNetAssignableObjectId(bACNetAssignableObject.Id);
            if ((bacNetIdDataRow.RowState) != DataRowState.Deleted)
            {
                uint generatedBACnetId = GenerateBACNetId(bACNetAssignableObject);
                bacNetIdDataRow[BACNetIdEditValueColumnName] = generatedBACnetId;
            }
        }

        /// <summary>
        /// Writes the given numbers into the edit column inside its own session. Every key must
        /// already have a row. EndEdit throws if the result gives two rows of one type the same
        /// number.
        /// </summary>
        public void UpdateBACNetIDs(Dictionary<uint, uint> BACNetIdsToUpdate)
        {
            BeginEdit();
            foreach (uint pid in BACNetIdsToUpdate.Keys)
            {
                DataRow dataRow = State.GetDataRowFromBACNetAssignableObjectId(pid);
                dataRow[BACNetIdEditValueColumnName] = BACNetIdsToUpdate[pid];
            }
            EndEdit();
            State.IsDirty = true;
        }

        /// <summary>
        /// Only sensors can be supply-air temperature sensors; any other object returns false.
        /// </summary>
        private bool IsBacnetAssignableObjectSuppyAirTemperatureSensor(IBACNetAssignableObject bacNetAssignableObject)
        {
            if (bacNetAssignableObject as SensorBase == null)
            {
                return false;
            }

            SensorBase sensorBase = (SensorBase)bacNetAssignableObject;
            return sensorBase.IsSupplyAirTemperatureSensor;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A supply-air temperature sensor is checked against the temperature-unit range. Every
        /// other object, including other sensors, is checked against the range of its object type.
        /// </summary>
        private void CheckBACNetIDRange(uint bACNetAssignableObjectId, uint newBACNetId, ObjectType objectType)
        {
            if (objectType.IsSensor())
            {
                SensorBase sensorBase = SensorBase.FetchItem(bACNetAssignableObjectId);
                if (sensorBase != null && sensorBase.IsSupplyAirTemperatureSensor)
                {
                    CheckIfBACNetIDIsInRangeForSupplyAirTemperatureSensor(newBACNetId);
                    return;
                }
            }

            CheckIfBACNetIDIsInRange(objectType, newBACNetId);
        }
        #endregion
    }
}
