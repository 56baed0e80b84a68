/*
 * Answers "which control type and which load type does this object have" from two in-memory
 * tables, each keyed by object id and filled from the project database by a stored procedure. The
 * Instance getter creates the single map under a plain lock and fills both tables on first use.
 * GetControlType and GetLoadType look up under a shared reader lock, while Load and Reset refill
 * the tables under the writer lock. A lookup obtains the instance, and so any first load, before
 * it takes its reader lock; Load upgrades a reader lock its caller already holds and afterwards
 * hands it back.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <remarks>
    /// Maps objects to their control type and load type.
    /// </remarks>
    public class ControlTypeMap : IDisposable
    {
        /// <remarks>
        /// Table and column names used to retrieve the data from the database server.
        /// </remarks>
        private const string ControlTypeMapTableName = "ControlTypeMap";
        private const string LoadTypeMapTableName = "LoadTypeMap";
        /// <summary>
        /// The object id column name is also written literally into the filter strings in
        /// GetControlType and GetLoadType, so renaming it here means changing those strings too.
        /// </summary>
        private const string objectIdColumnName      = "ObjectId";
        private const string controlTypeColumnName   = "ControlType";
        private const string loadTypeColumnName      = "LoadType";

        /// <remarks>
        /// The local storage object used to store the ControlTypeMap and LoadTypeMap data returned from the database server.
        /// </remarks>
        private DataSet dataSet;
        /// <summary>
        /// Row collections cached on first access from the DataSet tables.
        /// </summary>
        private DataRowCollection controlTypeMapDataRows;
        private DataRowCollection loadTypeMapDataRows;
        /// <summary>
        /// The table objects are created once and kept; Load and Reset only clear and refill them,
        /// so these cached references stay valid across reloads.
        /// </summary>
        private DataTable controlTypeMapDataTable;
        private DataTable loadTypeMapDataTable;

        /// <remarks>
        /// The ControlTypeMap singleton that contains a thread-safe initialization on first use of mutable static (shared in VB) fields.
        /// </remarks>
        private static ControlTypeMap instance;
        /// <summary>
        /// Guards table contents: many lookups may read at once, and a reload waits for them and
        /// excludes them; instanceLocker only guards creation of the instance.
        /// </summary>
        private static ReaderWriterLock readerWriterLock = new ReaderWriterLock();
        private static object instanceLocker = new Object();

        private ControlTypeMap()
        { }

        #region Instance

        /// <remarks>
        /// Gets the single instance of ControlTypeMap.
        /// </remarks>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public static ControlTypeMap Instance
        {
            get
            {
                // Every access takes this lock, so a second thread arriving during the first load
                // waits here until the tables are filled.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        /// <remarks>
                        /// First time reference to ControlTypeMap singleton, create the ControlTypeMap and load the ControlTypeMap table.
                        /// </remarks>
                        instance = new ControlTypeMap();
                        // The instance is assigned before Load because Load's helpers read
                        // Instance; if Load ran first, Instance would still be null and would call
                        // Load again without end.
                        try
                        {
                            Load();
                        }
                        catch
                        {
                            instance = null;
                            throw;
                        }
                    }

                    return instance;
                }
            }
        }
        #endregion

        #region Properties
        private DataRowCollection ControlTypeMapDataRows
        {
            get
            {
                if (controlTypeMapDataRows == null)
                {
                    // The DataSet getter builds the schema on first access, so this never sees a
                    // missing table.
                    controlTypeMapDataRows = DataSet.Tables[ControlTypeMapTableName].Rows;
                }

                return controlTypeMapDataRows;
            }
        }

        private DataRowCollection LoadTypeMapDataRows
        {
            get
            {
                if (loadTypeMapDataRows == null)
                {
                    loadTypeMapDataRows = DataSet.Tables[LoadTypeMapTableName].Rows;
                }

                return loadTypeMapDataRows;
            }
        }

        private DataTable ControlTypeMapDataTable
        {
            get
            {
                if (controlTypeMapDataTable == null)
                {
                    // Same lazy pattern; the table comes from the DataSet getter, which creates it
                    // if needed.
                    controlTypeMapDataTable = DataSet.Tables[ControlTypeMapTableName];
                }

                return controlTypeMapDataTable;
            }
        }
        private DataTable LoadTypeMapDataTable
        {
            get
            {
                if (loadTypeMapDataTable == null)
                {
                    loadTypeMapDataTable = DataSet.Tables[LoadTypeMapTableName];
                }

                return loadTypeMapDataTable;
            }
        }

        private DataSet DataSet
        {
            get
            {
                if (dataSet == null)
                {
                    // The schema is built here rather than taken from the server, which fixes the
                    // UInt32 and UInt16 column types that the value helpers unbox.
                    dataSet = new DataSet();
                    dataSet.Locale = CultureInfo.InvariantCulture;

                    {
                        System.Data.DataTable table = new DataTable(ControlTypeMapTableName);
                        table.Locale = CultureInfo.InvariantCulture;
                        System.Data.DataColumn cObjectId = new DataColumn(objectIdColumnName, typeof(UInt32));
                        System.Data.DataColumn cControlType = new DataColumn(controlTypeColumnName, typeof(UInt16));
                        table.Columns.Add(cObjectId);
                        table.Columns.Add(cControlType);
                        // With ObjectId as primary key, each object id appears at most once per
                        // table.
                        table.PrimaryKey = new DataColumn[] { cObjectId };
                        dataSet.Tables.Add(table);
                    }

                    {
                        System.Data.DataTable table = new DataTable(LoadTypeMapTableName);
                        table.Locale = CultureInfo.InvariantCulture;
                        System.Data.DataColumn cObjectId = new DataColumn(objectIdColumnName, typeof(UInt32));
                        System.Data.DataColumn cLoadType = new DataColumn(loadTypeColumnName, typeof(UInt16));
                        table.Columns.Add(cObjectId);
                        table.Columns.Add(cLoadType);
                        table.PrimaryKey = new DataColumn[] { cObjectId };
                        dataSet.Tables.Add(table);
                    }
                }

                return dataSet;
            }
        }
        #endregion

        #region Methods
        ///<summary>
        /// This function gets control type of the given object
        ///</summary>
        ///<param name="objectId">
        /// This parameter describes a UInt32 data type.
        ///</param>
        public static ControlType GetControlType(UInt32 objectId)
        {
            // A timeout of -1 waits without limit; lookups run side by side but block while Load
            // or Reset holds the writer lock.
            ControlTypeMap map = Instance;
            readerWriterLock.AcquireReaderLock(-1);
            try
            {
                // For objectId 42 the filter is "ObjectId=42 ". The instance, and with it any
                // first Load, is obtained before this thread takes the reader lock.
                DataRow[] dataRows = map.ControlTypeMapDataTable.Select(string.Format(CultureInfo.InvariantCulture, "ObjectId={0:G} ", objectId));
                if (dataRows.Length != 0)
                {
                    // The primary key allows at most one match; the stored number is cast straight
                    // to ControlType, so values with no named member pass through unchanged.
                    return (ControlType)GetControlTypeValue(dataRows[0]);
                }

                // No row for the id means the object is not in the map.
                return ControlType.Unknown;
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
        }

        ///<summary>
        /// This function gets load type of the given object
        ///</summary>
        ///<param name="objectId">
        /// This parameter describes a UInt32 data type.
        ///</param>
        public static LoadType GetLoadType(UInt32 objectId)
        {
            ControlTypeMap map = Instance;
            readerWriterLock.AcquireReaderLock(-1);
            try
            {
                // Same filter form as GetControlType, for example "ObjectId=42 ", against the load
                // type table.
                DataRow[] dataRows = map.LoadTypeMapDataTable.Select(string.Format(CultureInfo.InvariantCulture, "ObjectId={0:G} ", objectId));
                if (dataRows.Length != 0)
                {
                    return (LoadType)GetLoadTypeValue(dataRows[0]);
                }

                return LoadType.Unknown;
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
        }

        ///<summary>
        /// This function loads design data of ControlTypeMap table
        ///</summary>
        /// <remarks>
        /// This function loads design data of ControlTypeMap table from the database server, supporting nested reader and writer lock for thread-safe.
        /// </remarks>
        public static void Load()
        {
            LockCookie readerCookie = new LockCookie();
            bool didReaderLockUpgrade = false;

            // Requesting a writer lock while this thread still holds a reader lock would wait on
            // itself, so the held reader lock is upgraded instead.
            if (readerWriterLock.IsReaderLockHeld)
            {
                // reader lock already acquired, upgrade it to writer lock.
                readerCookie = readerWriterLock.UpgradeToWriterLock(-1);
                // Records which path was taken, so the finally block returns the caller to the
                // reader lock it had, not to no lock.
                didReaderLockUpgrade = true;
            }
            else
            {
                readerWriterLock.AcquireWriterLock(-1);
            }

            try
            {
                // The control type table is filled first; if it throws, the load type table is not
                // reloaded, but the finally block still releases the lock.
                LoadControlTypeMapTable();
                LoadLoadTypeMapTable();
            }
            finally
            {
                if (didReaderLockUpgrade)
                {
                    // Gives the caller back its reader lock using the cookie from the upgrade.
                    readerWriterLock.DowngradeFromWriterLock(ref readerCookie);
                }
                else
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
        }

        ///<summary>
        /// This function reset design data of ControlTypeMap table
        ///</summary>
        /// <remarks>
        /// This function reset design data of ControlTypeMap table from the database server, supporting nested reader and writer lock for thread-safe.
        /// </remarks>
        public static void Reset()
        {
            LockCookie readerCookie = new LockCookie();
            bool didReaderLockUpgrade = false;

            if (readerWriterLock.IsReaderLockHeld)
            {
                // reader lock already acquired, upgrade it to writer lock.
                readerCookie = readerWriterLock.UpgradeToWriterLock(-1);
                didReaderLockUpgrade = true;
            }
            else
            {
                readerWriterLock.AcquireWriterLock(-1);
            }

            try
            {
                // Load clears both tables again before filling. Its nested writer lock request is
                // made by the thread that already holds the writer lock, so it does not wait.
                Instance.ControlTypeMapDataTable.Clear();
                Instance.LoadTypeMapDataTable.Clear();
                Load();
            }
            finally
            {
                if (didReaderLockUpgrade)
                {
                    readerWriterLock.DowngradeFromWriterLock(ref readerCookie);
                }
                else
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
        }

        /// <remarks>
        /// A method that gets value of controlType column in a DataRow for handling null value.
        /// </remarks>
        private static UInt16 GetControlTypeValue(DataRow dataRow)
        {
            // Gives 0 when the row's value comes back as null.
            if(dataRow.IsNull(controlTypeColumnName))
            {
                return 0;
            }

            // The column is declared UInt16 in the schema, so the boxed value unboxes to UInt16
            // directly.
            return (UInt16)dataRow[controlTypeColumnName];
        }

        private static UInt16 GetLoadTypeValue(DataRow dataRow)
        {
            if (dataRow.IsNull(loadTypeColumnName))
            {
                return 0;
            }

            return (UInt16)dataRow[loadTypeColumnName];
        }

        /// <remarks>
        /// A method that creates a derived IDBProvider object that passes parameters to the derived DataAccessInfo object to retrieving the ControlTypeMap data set.
        /// </remarks>
        private static IDBProvider CreateControlTypeMapDBProvider()
        {
            // Only the stored procedure name is given; the other three arguments are empty
            // strings.
            return DataAccessManager.NewProjectDataSetProvider(string.Empty, string.Empty, "sel_ControlTypeMap", string.Empty);
        }

        private static IDBProvider CreateLoadTypeMapDBProvider()
        {
            // Same form as the control type provider, naming the load type procedure.
            return DataAccessManager.NewProjectDataSetProvider(string.Empty, string.Empty, "sel_LoadTypeMap", string.Empty);
        }

        /// <remarks>
        /// A method that loads the ControlTypeMap table.
        /// </remarks>
        private static void LoadControlTypeMapTable()
        {
            // Cleared first so a reload replaces the rows rather than adding to them; leftover
            // rows with the same id would collide with the primary key.
            Instance.ControlTypeMapDataTable.Clear();
            // The using block disposes the provider after filling, also when LoadDataTable throws.
            using (IDBProvider provider = CreateControlTypeMapDBProvider())
            {
                provider.LoadDataTable(Instance.ControlTypeMapDataTable);
            }
        }

        private static void LoadLoadTypeMapTable()
        {
            Instance.LoadTypeMapDataTable.Clear();
            using (IDBProvider provider = CreateLoadTypeMapDBProvider())
            {
                // Fills the table whose schema the DataSet getter created.
                provider.LoadDataTable(Instance.LoadTypeMapDataTable);
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // There is no finalizer, so only this explicit path releases the DataSet.
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is set to null after disposal so the DataSet is not disposed twice.
                if (dataSet != null)
                {
                    dataSet.Dispose();
                    dataSet = null;
                }
            }
        }
        #endregion
    }
}
