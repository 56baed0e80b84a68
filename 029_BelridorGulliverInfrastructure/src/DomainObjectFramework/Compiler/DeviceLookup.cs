/*
 * Keeps two in-memory tables: one maps each domain object on a device to its object type, device,
 * component number and optional system ID, and the other holds the last component number issued
 * per processor. The first use of Instance creates the single instance and loads both tables from
 * the project database. During a compile, OnBeforeCompile empties the device lookup table and
 * reloads the processor counters, and callers record
 * rows with Add, query them, and draw new numbers with GetNextComponentNumber. OnAfterCompile
 * calls Save, which deletes the stored rows for the systems in TransferToSystemsList, inserts the
 * in-memory rows, removes duplicates in the database and writes the processor counters back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Text;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <summary>
    /// Class responsible for the DeviceLookup DataTable of the compiled database.
    /// </summary>
    [BelridorLogging]
    public class DeviceLookup : CompilerProcessorBase, IDisposable
    {
        /// <summary>
        /// Logger taken from BelridorLogging for this type; in the code here only Save writes to it.
        /// </summary>
        private static ILogger<DeviceLookup> Log { get { return BelridorLogging<DeviceLookup>.Log; } }

        /// <summary>
        /// Created lazily by Instance rather than when the type loads, because creating it also
        /// reads both tables from the database.
        /// </summary>
        private static DeviceLookup instance = null;

        private const string deviceLookupTableName = "DeviceLookup";
        private const string processorLastComponentNumberTableName = "ProcessorLastComponentNumber";

        private const string domainObjectIdColumnName = "ObjectID";
        private const string objectTypeColumnName = "ObjectType";
        private const string deviceIdColumnName = "DeviceObjectID";
        private const string componentNumberColumnName = "ComponentNumber";
        private const string systemIdColumnName = "SystemID";
        private const string processorIdColumnName = "ProcessorID";
        private const string lastIssuedComponentNumberColumnName = "LastIssuedComponentNumber";

        // List of Processors and corresponding subnets.
        private static List<uint> transferToSystemsList;
        
        /// <summary>
        /// The DataSet owns both tables. The four fields below cache its tables and row collections
        /// after the first lookup by name.
        /// </summary>
        private DataSet dataSet;
        private DataRowCollection deviceLookupDataRows;
        private DataRowCollection processorLastComponentNumberDataRows;
        private DataTable deviceLookupDataTable;
        private DataTable processorLastComponentNumberDataTable;

        /// <summary>
        /// Constructor.
        /// </summary>
        private DeviceLookup() { }

        /// <summary>
        /// Set a property so that the sync service can retrieve Processor/subnet list.
        /// </summary>
        public static List<uint> TransferToSystemsList
        {
           // Static and shared by all callers. Save reads it to build the list of system IDs whose
           // stored rows are deleted before the insert.
           get { return transferToSystemsList; }
           set { transferToSystemsList = value; }
        }

        /// <summary>
        /// Singleton.
        /// </summary>
        public static DeviceLookup Instance
        {
            get
            {
                // The field is assigned before Load runs because Load reaches the tables through
                // Instance. If the assignment came after Load, that inner access would still see
                // null and create and load again without end.
                if (instance == null)
                {
                    instance = new DeviceLookup();
                    Load();
                }

                return instance;
            }
        }

        private DataRowCollection DeviceLookupDataRows
        {
            get
            {
                // Looked up once in the DataSet by table name and then reused; the DataSet getter
                // builds the schema if needed.
                if (deviceLookupDataRows == null)
                {
                    deviceLookupDataRows = DataSet.Tables[deviceLookupTableName].Rows;
                }

                return deviceLookupDataRows;
            }
        }

        private DataTable DeviceLookupDataTable
        {
            get
            {
                if (deviceLookupDataTable == null)
                {
                    deviceLookupDataTable = DataSet.Tables[deviceLookupTableName];
                }

                return deviceLookupDataTable;
            }
        }

        private DataRowCollection ProcessorLastComponentNumberDataRows
        {
            get
            {
                if (processorLastComponentNumberDataRows == null)
                {
                    processorLastComponentNumberDataRows = DataSet.Tables[processorLastComponentNumberTableName].Rows;
                }

                return processorLastComponentNumberDataRows;
            }
        }

        private DataTable ProcessorLastComponentNumberDataTable
        {
            get
            {
                if (processorLastComponentNumberDataTable == null)
                {
                    processorLastComponentNumberDataTable = DataSet.Tables[processorLastComponentNumberTableName];
                }

                return processorLastComponentNumberDataTable;
            }
        }

        private DataSet DataSet
        {
            get
            {
                if (dataSet == null)
                {
                    dataSet = new DataSet();
                    // Invariant culture on the set and on each table keeps string comparison and
                    // sorting in these tables independent of the machine's locale.
                    dataSet.Locale = CultureInfo.InvariantCulture;

                    // No primary key is set on this table, so several rows may share an object and
                    // device or a device and component number. The lookups below take the first
                    // match.
                    DataTable deviceLookupTable = new DataTable(deviceLookupTableName);
                    deviceLookupTable.Locale = CultureInfo.InvariantCulture;
                    DataColumn objectIdColumn = new DataColumn(domainObjectIdColumnName, typeof(UInt32));
                    // ObjectType values are stored in a UInt16 column, so their numeric value must
                    // lie between 0 and 65535.
                    DataColumn objectTypeColumn = new DataColumn(objectTypeColumnName, typeof(System.UInt16));
                    DataColumn deviceIdColumn = new DataColumn(deviceIdColumnName, typeof(UInt32));
                    DataColumn componentNumberColumn = new DataColumn(componentNumberColumnName, typeof(UInt16));
                    DataColumn systemIdColumn = new DataColumn(systemIdColumnName, typeof(UInt32));

                    deviceLookupTable.Columns.Add(objectIdColumn);
                    deviceLookupTable.Columns.Add(objectTypeColumn);
                    deviceLookupTable.Columns.Add(deviceIdColumn);
                    deviceLookupTable.Columns.Add(componentNumberColumn);
                    deviceLookupTable.Columns.Add(systemIdColumn);

                    dataSet.Tables.Add(deviceLookupTable);

                    DataTable processorLastComponetNumberTable = new DataTable(processorLastComponentNumberTableName);
                    processorLastComponetNumberTable.Locale = CultureInfo.InvariantCulture;
                    DataColumn processorIdColumn = new DataColumn(processorIdColumnName, typeof(UInt32));
                    DataColumn lastIssuedComponetNumberColumn = new DataColumn(lastIssuedComponentNumberColumnName, typeof(UInt16));

                    processorLastComponetNumberTable.Columns.Add(processorIdColumn);
                    processorLastComponetNumberTable.Columns.Add(lastIssuedComponetNumberColumn);
                    // Keyed on ProcessorID, so each processor has at most one counter row; adding
                    // a second row for the same processor raises a ConstraintException.
                    processorLastComponetNumberTable.PrimaryKey = new DataColumn[] { processorLastComponetNumberTable.Columns[processorIdColumnName] };

                    dataSet.Tables.Add(processorLastComponetNumberTable);
                }

                return dataSet;
            }
        }

        /// <summary>
        /// Records that an object on a device has a component number. This overload passes null for
        /// SystemID, so the row carries no system ID. Neither Add overload checks for an existing
        /// row.
        /// </summary>
        public static void Add(UInt32 domainObjectId, ObjectType objectType, UInt32 deviceId, UInt16 componentNumber)
        {
            Instance.DeviceLookupDataRows.Add(new Object[] { domainObjectId, objectType, deviceId, componentNumber, null });
        }

        public static void Add(UInt32 domainObjectId, ObjectType objectType, UInt32 deviceId, UInt16 componentNumber, UInt32 systemID)
        {
            Instance.DeviceLookupDataRows.Add(new Object[] { domainObjectId, objectType, deviceId, componentNumber, systemID});
        }

        /// <summary>
        /// Returns the component number recorded for the object on that device, or null when no row
        /// matches. Null arguments are rejected before any lookup.
        /// </summary>
        public static UInt16? GetComponentNumber(IDomainObject domainObject, IDomainObject device)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "domainObject");
            }

            if (device == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "device");
            }

            return GetComponentNumber(domainObject.Id, device.Id);
        }

        public static UInt16? GetComponentNumber(UInt32 domainObjectId, UInt32 deviceId)
        {
            DataRow[] dataRows;
            // The filter reads, for example, "ObjectID=42 AND DeviceObjectID=7". The G format and
            // invariant culture keep the numbers as plain digits with no group separators.
            dataRows = Instance.DeviceLookupDataTable.Select(String.Format(CultureInfo.InvariantCulture, "{0}={1:G} AND {2}={3:G}", domainObjectIdColumnName, domainObjectId, deviceIdColumnName, deviceId));

            if (dataRows.Length > 0)
            {
                // Only the first matching row is used when several exist.
                return GetComponentNumberValue(dataRows[0]);
            }

            return null;
        }

        public static List<UInt16> GetAllComponentNumbers(UInt32 deviceId)
        {
            DataRow[] dataRows;
            // Collects the component number of every row for the device, in the order Select
            // returns them.
            dataRows = Instance.DeviceLookupDataTable.Select(String.Format(CultureInfo.InvariantCulture, "{0}={1:G}", deviceIdColumnName, deviceId));
            
            if (dataRows.Length > 0)
            {
                List<UInt16> deviceComponents = new List<UInt16>();
                foreach(DataRow dataRow in dataRows)
                {
                    deviceComponents.Add(GetComponentNumberValue(dataRow));
                }

                return deviceComponents;
            }

            // Returns null, not an empty list, when the device has no rows, so callers must check
            // for null.
            return null;
        }

        public static UInt32? GetDomainObjectId(IDomainObject device, UInt16 componentNumber)
        {
            if (device == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "device");
            }

            return GetDomainObjectId(device.Id, componentNumber);
        }

        public static UInt32? GetDomainObjectId(UInt32 deviceId, UInt16 componentNumber)
        {
            DataRow[] dataRows;
            // Reverse lookup that finds the object from device and component number, with a filter
            // such as "DeviceObjectID=7 AND ComponentNumber=3".
            dataRows = Instance.DeviceLookupDataTable.Select(String.Format(CultureInfo.InvariantCulture, "{0}={1:G} AND {2}={3:G}", deviceIdColumnName, deviceId, componentNumberColumnName, componentNumber));

            if (dataRows.Length > 0)
            {
                return GetDomainObjectIdValue(dataRows[0]);
            }

            return null;
        }

        public static void GetDomainObjectIdAndObjectType(IDomainObject device, UInt16 componentNumber, out UInt32? objectId, out ObjectType objectType)
        {
            if (device == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "domainObject");
            }

            GetDomainObjectIdAndObjectType(device.Id, componentNumber, out objectId, out objectType);
        }

        public static void GetDomainObjectIdAndObjectType(UInt32 deviceId, UInt16 componentNumber, out UInt32?objectId, out ObjectType objectType)
        {
            DataRow[] dataRows;
            dataRows = Instance.DeviceLookupDataTable.Select(String.Format(CultureInfo.InvariantCulture, "{0}={1:G} AND {2}={3:G}", deviceIdColumnName, deviceId, componentNumberColumnName, componentNumber));

            // Both out values come from the same row. With no match, objectId is null and
            // objectType is ObjectType.Unknown.
            if (dataRows.Length > 0)
            {
                objectId = GetDomainObjectIdValue(dataRows[0]);
                objectType = GetObjectTypeValue(dataRows[0]);
            }
            else
            {
                objectId = null;
                objectType = ObjectType.Unknown;
            }
        }

        /// <summary>
        /// Returns the next free component number for the processor and records it as issued. The
        /// processor object must not be null.
        /// </summary>
        public static UInt16 GetNextComponentNumber(IDomainObject processor)
        {
            if (processor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "processor");
            }

            return GetNextComponentNumber(processor.Id);
        }

        public static UInt16 GetNextComponentNumber(UInt32 processorId)
        {
            DataRow[] dataRows;
            // The processor must already have a counter row, loaded from the database; nothing on
            // this path creates one.
            dataRows = instance.ProcessorLastComponentNumberDataTable.Select(String.Format(CultureInfo.InvariantCulture, "{0}={1:G}", processorIdColumnName, processorId));

            if (dataRows.Length > 0)
            {
                // Adds one to the last issued number and writes it back to the row, so successive
                // calls return successive numbers: a stored 12 gives 13, then 14. The sum is
                // computed as Int32 and cast back, so in the default unchecked context 65535 wraps
                // to 0.
                UInt16 lastIssuedComponentNumber = (UInt16)(GetLastIssuedComponentNumberValue(dataRows[0]) + 1);
                dataRows[0][lastIssuedComponentNumberColumnName] = lastIssuedComponentNumber;

                return lastIssuedComponentNumber;
            }
            
            // A processor without a counter row is reported as an error, with the processor ID as
            // text.
            throw new BelridorException(I18NStringKey.NoDataTableRowsMatchingIdFound, processorId.ToString());            
        }

        public static ObjectType GetObjectType(IDomainObject device, UInt16 componentNumber)
        {
            if (device == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "device");
            }

            return GetObjectType(device.Id, componentNumber);
        }

        public static ObjectType GetObjectType(UInt32 deviceId, UInt16 componentNumber)
        {
            DataRow[] dataRows;
            dataRows = Instance.DeviceLookupDataTable.Select(String.Format(CultureInfo.InvariantCulture, "{0}={1:G} AND {2}={3:G}", deviceIdColumnName, deviceId, componentNumberColumnName, componentNumber));

            if (dataRows.Length > 0)
            {
                return GetObjectTypeValue(dataRows[0]);
            }

            // With no matching row the result is ObjectType.Unknown rather than an exception.
            return ObjectType.Unknown;
        }

        public static void Save()
        {
           // Joins the target system IDs with commas, so [3, 5] gives "3,5". With no list or an
           // empty list, the empty string is passed.
           String inString = string.Empty;
           if (transferToSystemsList != null && transferToSystemsList.Count > 0)
           {
              StringBuilder idString = new StringBuilder();
              foreach (UInt32 systemId in transferToSystemsList)
              {
                 idString.Append(systemId.ToString() + ",");
              }

              // Drops the trailing comma the loop leaves after the last ID.
              inString = idString.ToString().Remove(idString.Length - 1);
           }

           // Delete any existing device lookup entries corresponding to the target systems.
           Log.LogInformation("Clearing device look-up table");
           // Stored rows for the listed systems are deleted first, so rows from an earlier compile
           // for those systems are replaced rather than kept alongside the new ones.
           using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("del_DeviceLookupBySystemIDs"))
           {
              dataProvider.Add("@SystemIDs", inString);
              dataProvider.ExecuteNonQuery();
           }

           // Row count taken before the duplicate removal, used only for the log lines.
           int deviceLookupTableRowsBeforeDeletingDuplicates = instance.DeviceLookupDataTable.Rows.Count;
           Log.LogInformation("Inserting {RowCount} rows in tblDeviceLookup", deviceLookupTableRowsBeforeDeletingDuplicates);
           // Writes the in-memory device lookup rows through the transactional provider built with
           // the delete, insert, select and update procedures.
           SaveDeviceLookupTable();

           // Runs after the insert, so duplicate rows that reached the stored table are removed;
           // the in-memory table has no key to prevent them.
           using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("del_DeviceLookupDupes"))
           {
              dataProvider.ExecuteNonQuery();
           }

           Log.LogInformation(
              "rows after deleting duplicates in tblDeviceLookup: {DeletedRowCount}",
              deviceLookupTableRowsBeforeDeletingDuplicates - instance.DeviceLookupDataTable.Rows.Count
           );
           // Processor counters are saved last, carrying the values advanced by
           // GetNextComponentNumber during the compile.
           SaveProcessorLastComponentNumberTable();
        }

        public static void Load()
        {
            // Only the device lookup load clears its table first; the processor counter rows are
            // loaded into whatever that table already holds.
            LoadDeviceLookupTable();
            LoadProcessorLastComponentNumberTable();
        }

        public static void Reset()
        {
            // Clear removes the rows outright rather than marking them deleted. Until rows are
            // added or loaded again, lookups find nothing. The processor counter rows are reloaded
            // from the database, so GetNextComponentNumber continues from the stored numbers.
            Instance.DeviceLookupDataTable.Clear();
            Instance.ProcessorLastComponentNumberDataTable.Clear();
            LoadProcessorLastComponentNumberTable();
        }

        #region private methods

        private static UInt32 GetDomainObjectIdValue(DataRow dataRow)
        {
            // These getters unbox with a direct cast, which needs the cell to hold exactly the
            // column's type; a DBNull cell raises InvalidCastException.
            return (UInt32)dataRow[domainObjectIdColumnName];
        }

        private static ObjectType GetObjectTypeValue(DataRow dataRow)
        {
            // The stored value is read through its text form and parsed as Int32 before the cast
            // to ObjectType, so it works whatever numeric type the cell holds.
            return (ObjectType)Int32.Parse(dataRow[objectTypeColumnName].ToString());
        }

        private static UInt32 GetDeviceIdValue(DataRow dataRow)
        {
            return (UInt32)dataRow[deviceIdColumnName];
        }

        private static UInt16 GetComponentNumberValue(DataRow dataRow)
        {
            return (UInt16)dataRow[componentNumberColumnName];
        }

        private static UInt32 GetProcessorIdValue(DataRow dataRow)
        {
            return (UInt32)dataRow[processorIdColumnName];
        }

        private static UInt16 GetLastIssuedComponentNumberValue(DataRow dataRow)
        {
            return (UInt16)dataRow[lastIssuedComponentNumberColumnName];
        }

        /// <summary>
        /// Builds a provider wired to the device lookup delete, insert, select and update
        /// procedures, with each table column bound to its parameter.
        /// </summary>
        private static IDBProvider CreateDeviceLookupDBProvider(bool withTransaction)
        {
            IDBProvider dataProvider;

            // Save uses the transactional branch and loading uses the plain one.
            if (withTransaction)
            {
                dataProvider = DataAccessManager.NewProjectDataSetProviderWithTransaction("del_DeviceLookup",
                                                                                          "ins_DeviceLookup",
                                                                                          "sel_DeviceLookupAll",
                                                                                          "upd_DeviceLookup");
            }
            else
            {
                dataProvider = DataAccessManager.NewProjectDataSetProvider("del_DeviceLookup",
                                                                             "ins_DeviceLookup",
                                                                             "sel_DeviceLookupAll",
                                                                             "upd_DeviceLookup");
            }

            // ObjectID, ObjectType and SystemID feed the insert, update and delete commands;
            // DeviceObjectID and ComponentNumber feed only insert and update.
            dataProvider.AddColumnToDataSetCommands(Instance.DeviceLookupDataTable.Columns[domainObjectIdColumnName],
                                                               "@ObjectID",
                                                               DataSetCommandTypes.Insert | DataSetCommandTypes.Update | DataSetCommandTypes.Delete);
            dataProvider.AddColumnToDataSetCommands(Instance.DeviceLookupDataTable.Columns[objectTypeColumnName],
                                                               "@ObjectType",
                                                               DataSetCommandTypes.Insert | DataSetCommandTypes.Update | DataSetCommandTypes.Delete);
            dataProvider.AddColumnToDataSetCommands(Instance.DeviceLookupDataTable.Columns[deviceIdColumnName],
                                                               "@DeviceObjectID",
                                                               DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
            dataProvider.AddColumnToDataSetCommands(Instance.DeviceLookupDataTable.Columns[componentNumberColumnName],
                                                               "@ComponentNumber",
                                                               DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
            dataProvider.AddColumnToDataSetCommands(Instance.DeviceLookupDataTable.Columns[systemIdColumnName],
                                                               "@SystemID",
                                                               DataSetCommandTypes.Insert | DataSetCommandTypes.Update | DataSetCommandTypes.Delete);

            return dataProvider;
        }

        /// <summary>
        /// Replaces the in-memory device lookup rows with those stored in the project database.
        /// </summary>
        private static void LoadDeviceLookupTable()
        {
            Instance.DeviceLookupDataTable.Clear();

            using (IDBProvider dataProvider = CreateDeviceLookupDBProvider(false))
            {
                // Fills the table through sel_DeviceLookupAll after it was cleared above.
                dataProvider.LoadDataTable(instance.DeviceLookupDataTable);
            }
        }

        private static void SaveDeviceLookupTable()
        {
            using (IDBProvider dataProvider = CreateDeviceLookupDBProvider(true))
            {
                dataProvider.SaveDataTable(instance.DeviceLookupDataTable);
            }
        }

        private static IDBProvider CreateProcessorLastComponentNumberDBProvider()
        {
            // Both processor counter providers bind their columns only for the update command.
            IDBProvider dataProvider = DataAccessManager.NewProjectDataSetProvider("del_ProcessorLastComponentNumber",
                                                                                    "ins_ProcessorLastComponentNumber",
                                                                                    "sel_ProcLastCompNumberAll",
                                                                                    "upd_ProcLastComponentNumber"); ;
            dataProvider.AddColumnToDataSetCommands(Instance.ProcessorLastComponentNumberDataTable.Columns[processorIdColumnName],
                                                               "@ProcessorID",
                                                               DataSetCommandTypes.Update);
            dataProvider.AddColumnToDataSetCommands(Instance.ProcessorLastComponentNumberDataTable.Columns[lastIssuedComponentNumberColumnName],
                                                               "@LastIssuedComponentNumber",
                                                               DataSetCommandTypes.Update);
            return dataProvider;
        }

        private static IDBProvider CreateProcessorLastComponentNumberDBProvider_Transaction()
        {
           // Same procedures and bindings as the plain provider, but run inside a transaction;
           // Save uses this one.
           IDBProvider dataProvider = DataAccessManager.NewProjectDataSetProviderWithTransaction("del_ProcessorLastComponentNumber",
                                                                                   "ins_ProcessorLastComponentNumber",
                                                                                   "sel_ProcLastCompNumberAll",
                                                                                   "upd_ProcLastComponentNumber"); ;
           dataProvider.AddColumnToDataSetCommands(Instance.ProcessorLastComponentNumberDataTable.Columns[processorIdColumnName],
                                                               "@ProcessorID",
                                                               DataSetCommandTypes.Update);
           dataProvider.AddColumnToDataSetCommands(Instance.ProcessorLastComponentNumberDataTable.Columns[lastIssuedComponentNumberColumnName],
                                                               "@LastIssuedComponentNumber",
                                                               DataSetCommandTypes.Update);
           return dataProvider;
        }

        private static void LoadProcessorLastComponentNumberTable()
        {
            using (IDBProvider dataProvider = CreateProcessorLastComponentNumberDBProvider())
            {
                dataProvider.LoadDataTable(instance.ProcessorLastComponentNumberDataTable);
            }
        }

        private static void SaveProcessorLastComponentNumberTable()
        {
            using (IDBProvider dataProvider = CreateProcessorLastComponentNumberDBProvider_Transaction())
            {
                dataProvider.SaveDataTable(instance.ProcessorLastComponentNumberDataTable);
            }
        }
        #endregion

        #region CompilerProcessorBase implementation
        
        public override void OnBeforeCompile()
        {
            // Empties the device lookup table and reloads the processor counters at the start of
            // a compile.
            Reset();
        }

        public override void OnAfterCompile()
        {
            Save();
        }

        public override string Description { get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SavingTheDeviceLookup, null); } }
        #endregion

        #region IDisposable methods

        /// <summary>
        /// Release all unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Release current resource.
        /// </summary>
        /// <param name="disposing">Released.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Disposing drops the DataSet, and the DataSet getter builds a new, empty one on the
            // next access.
            if (disposing && dataSet != null)
            {
                dataSet.Dispose();
                dataSet = null;
            }
        }

        #endregion
    }
}
