/*
 * Keeps, as a single shared instance, an in-memory table from switch-leg controller IDs to
 * multiplier, power lookup function and optional model ID entries, mirrored to the project
 * database. Every static member works on the one DataTable behind Instance and holds the shared
 * reader/writer lock while doing so. A compile needs the order MarkAllEntriesAsInvalid, then
 * UpdateDataTable for each entry used, then RemoveAllInvalidEntries, then Save, so rows the
 * compile no longer produced are deleted from the database; AddDataTableEntry and Clear change the
 * table outside that cycle.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Threading;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

public class SwitchLegControllerToPowerLookupFunctionMap
{
    /// <summary>
    /// Part of a lock pair. Use this object to create a lock to protect the object from being modified by more than one thread.
    /// So control, you can call readerWriterLock.AcquireReaderLock() to stop anyone from modifying the object while 
    /// reading it.  You can also use readerWriterLock.AcquireWriterLock() to get ownership this object in order to write 
    /// to it and block future reader/writer to this object until you're done. The lock makes sure to block other threads from 
    /// references this object, but also make sure you don't lock for any longer than necessary as it will make other threads wait.
    /// </summary>
    static private ReaderWriterLock readerWriterLock = new ReaderWriterLock();

    /// <summary>
    /// These names are shared by the table's columns, the row filters and the parameter bindings in
    /// CreateDBProvider.
    /// </summary>
    private const string switchLegControllerIdColumnName = "SwitchLegControllerID";
    private const string multiplierColumnName = "Multiplier";
    private const string powerLookupFunctionColumnName = "PowerLookupFunction";
    private const string modelIdColumnName = "ModelId";
    /// <summary>
    /// The Valid column exists only between MarkAllEntriesAsInvalid and RemoveAllInvalidEntries and
    /// is never saved.
    /// </summary>
    private const string validColumnName = "Valid";

    static private SwitchLegControllerToPowerLookupFunctionMap instance = null;

    private SwitchLegControllerToPowerLookupFunctionMap() { }

    public static SwitchLegControllerToPowerLookupFunctionMap Instance
    {
        get
        {
            // Load reaches the table through Instance, so instance must be set before Load runs;
            // if it were still null, the getter would call Load again without end.
            if (instance == null)
            {
                LockCookie lockCookie = new LockCookie();
                bool lockWasHeld = readerWriterLock.IsReaderLockHeld;
                if (lockWasHeld)
                    lockCookie = readerWriterLock.UpgradeToWriterLock(Timeout.Infinite);
                else
                    readerWriterLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    if (instance == null)
                    {
                        instance = new SwitchLegControllerToPowerLookupFunctionMap();
                        // Have to call Load AFTER instance
                        SwitchLegControllerToPowerLookupFunctionMap.Load();
                    }
                }
                finally
                {
                    if (lockWasHeld)
                        readerWriterLock.DowngradeFromWriterLock(ref lockCookie);
                    else
                        readerWriterLock.ReleaseWriterLock();
                }
            }
            return instance;
        }
    }

    private DataTable dataTable;
    private static DataTable DataTable
    {
        get
        {
            // The table is created on first use with the four saved columns; IDs are kept as long
            // so every uint value fits.
            if (Instance.dataTable == null)
            {
                Instance.dataTable = new DataTable();
                Instance.dataTable.Columns.Add(switchLegControllerIdColumnName, typeof(long));
                Instance.dataTable.Columns.Add(multiplierColumnName, typeof(float));
                Instance.dataTable.Columns.Add(powerLookupFunctionColumnName, typeof(int));
                Instance.dataTable.Columns.Add(modelIdColumnName, typeof(long));
            }
            return Instance.dataTable;
        }
    }

    // Used by project compiler to create map
    // ModelId will be null until model ids are in the bill of materials
    public static void AddDataTableEntry(uint switchLegControllerId, float multiplier, int powerLookupFunction, uint? modelId)
    {
        // The new row gets no Valid value, so if this runs between MarkAllEntriesAsInvalid and
        // RemoveAllInvalidEntries its Valid stays null and the "Valid = False" filter does not
        // delete it.
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        try
        {
            DataTable.Rows.Add(switchLegControllerId, multiplier, powerLookupFunction, modelId);
        }
        finally
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }

    public static void Clear()
    {
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        try
        {
            // The in-memory rows and the stored map are both emptied under one writer lock, so no
            // reader sees one cleared without the other.
            DataTable.Clear();

            // Remove all database entries
            using var dbProvider = DataAccessManager.NewProjectProvider("del_SlcToPowerLookupFuncMapAll");
            dbProvider.ExecuteNonQuery();
        }
        finally
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }

    /// <summary>
    /// Read-only result item for one table row; ModelId is null when the row has no model ID.
    /// </summary>
    public struct MultiplierAndPowerLookupFunctionPair
    {
        private float multiplier;
        private int powerLookupFunction;
        private uint? modelId;

        public MultiplierAndPowerLookupFunctionPair(float multiplier, int powerLookupFunction, uint? modelId)
        {
            this.multiplier = multiplier;
            this.powerLookupFunction = powerLookupFunction;
            this.modelId = modelId;
        }

        public float Multiplier
        {
            get { return this.multiplier; }
        }

        public int PowerLookupFunction
        {
            get { return this.powerLookupFunction; }
        }

        public uint? ModelId
        {
            get { return this.modelId; }
        }
    }

    public static ReadOnlyCollection<MultiplierAndPowerLookupFunctionPair> GetMultiplierAndPowerLookupFunctionsForSwitchLeg(uint switchLegControllerId)
    {
        // On the very first use of the map, DataTable below calls Instance, which calls Load while
        // this reader lock is held; Instance then upgrades to a writer lock around Load and
        // downgrades back before returning here.
        readerWriterLock.AcquireReaderLock(Timeout.Infinite);
        try
        {
            BelridorI18NReader.GetReader().GetInstance();
            var pairs = new System.Collections.Generic.List<MultiplierAndPowerLookupFunctionPair>();
            // For ID 17 the filter is "SwitchLegControllerID = 17"; each matching row becomes one
            // pair, and an ID with no rows gives an empty collection.
            DataRow[] rows = DataTable.Select(string.Format("{0} = {1}", switchLegControllerIdColumnName, switchLegControllerId));
            foreach(var row in rows)
            {
                // An empty model ID cell reads as DBNull and becomes null; any other value is
                // converted from the long column.
                uint? modelId = row[modelIdColumnName] == DBNull.Value ? (uint?)null : (uint?)Convert.ToUInt32(row[modelIdColumnName]);
                // The direct casts work because these columns are typed float and int.
                pairs.Add(new MultiplierAndPowerLookupFunctionPair((float)row[multiplierColumnName], (int)row[powerLookupFunctionColumnName], modelId));
            }
            return pairs.AsReadOnly();
        }
        finally
        {
            readerWriterLock.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// Replaces the table's rows with all rows from the select procedure.
    /// </summary>
    public static void Load()
    {
        // If we already have lock, upgrade it, otherwise get a new lock
        LockCookie lockCookie = new LockCookie();
        bool lockWasHeld = false;
        if (readerWriterLock.IsReaderLockHeld)
        {
            lockCookie = readerWriterLock.UpgradeToWriterLock(Timeout.Infinite);
            lockWasHeld = true;
        }
        else
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        }

        // Now do the work of loading...
        try
        {
            // Only rows are cleared; the columns stay, so their types and the bindings made in
            // CreateDBProvider still match.
            DataTable.Rows.Clear();

            using IDBProvider dbProvider = CreateDBProvider();
            dbProvider.LoadDataTable(DataTable);
        }
        finally
        {
            // The cookie returns the thread to the reader lock it held before, so a caller such as
            // GetMultiplierAndPowerLookupFunctionsForSwitchLeg can still release its own reader
            // lock afterwards.
            if (lockWasHeld)
            {
                readerWriterLock.DowngradeFromWriterLock(ref lockCookie);
            }
            else
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }
    }


    // After a compile, we want to save any data that the compiler used and removed any stale data
    public static void Save()
    {
        // Deleted, added and changed rows are handed to the delete, insert and update procedures
        // set up in CreateDBProvider.
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        try
        {
            using IDBProvider dbProvider = CreateDBProvider();
            dbProvider.SaveDataTable(DataTable);
        }
        finally
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }

    public static void MarkAllEntriesAsInvalid()
    {
        // Adding Valid fails if the column already exists, so each call must be followed by
        // RemoveAllInvalidEntries before the next one.
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        try
        {
            // Create a temporary column for marking rows as valid/invalid
            DataTable.Columns.Add(validColumnName, typeof(bool));

            // Reading or writing a field of a row in state Deleted throws, hence the state check;
            // every other row, including freshly loaded ones, starts as false.
            foreach (DataRow row in DataTable.Rows)
            {
                // ignore rows that have just been deleted
                if (row.RowState != DataRowState.Deleted)
                    row[validColumnName] = false;
            }
        }
        finally
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }

    public static void RemoveAllInvalidEntries()
    {
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        try
        {
            var table = DataTable;
            // For performance, we want to do clean up as a lump sum (all at once)
            DataRow[] invalidRows = table.Select(string.Format("{0} = {1}", validColumnName, false));
            foreach (var row in invalidRows)
            {
                // A loaded row is only marked Deleted and stays until Save sends it to the delete
                // procedure; a row added since the last load is removed at once, as ADO.NET does
                // for rows in state Added.
                row.Delete();
            }

            // Remove the temporary 'valid' column before writing map back to database
            table.Columns.Remove(validColumnName);
        }
        finally
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }

    /// <summary>
    /// Marks an entry as used by this compile: an exact match on all four values gets Valid = true,
    /// and with no match a new row is added already valid. The Valid column must exist, so this
    /// runs after MarkAllEntriesAsInvalid and before RemoveAllInvalidEntries; otherwise the
    /// five-value Rows.Add and the Valid write throw.
    /// </summary>
    public static void UpdateDataTable(uint switchLegControllerId, float multiplier, int powerLookupFunction, uint? modelId)
    {
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
        try
        {
            DataRow[] rows;
            if (modelId.HasValue)
            {
                // Invariant culture keeps the multiplier's decimal point a dot, so 1.5 stays "1.5"
                // rather than "1,5" under a comma-decimal culture, which the filter parser would
                // misread.
                rows = DataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1} AND {2} = {3} AND {4} = {5} AND {6} = {7}",
                                                        switchLegControllerIdColumnName, switchLegControllerId,
                                                        multiplierColumnName, multiplier,
                                                        powerLookupFunctionColumnName, powerLookupFunction,
                                                        modelIdColumnName, modelId
                                                        ));
            }
            else
            {
                // With no model ID only rows with an empty ModelId match; ID 5, multiplier 1.5 and
                // function 2 give "SwitchLegControllerID = 5 AND Multiplier = 1.5 AND
                // PowerLookupFunction = 2 AND ModelId  is null".
                rows = DataTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = {1} AND {2} = {3} AND {4} = {5} AND {6} {7}",
                                                        switchLegControllerIdColumnName, switchLegControllerId,
                                                        multiplierColumnName, multiplier,
                                                        powerLookupFunctionColumnName, powerLookupFunction,
                                                        modelIdColumnName, " is null"
                                                        ));
            }

            // When several rows match, only the first is set to true; the others keep false and
            // RemoveAllInvalidEntries deletes them.
            if (rows.Length == 0)
            {
                DataTable.Rows.Add(switchLegControllerId, multiplier, powerLookupFunction, modelId, true);
            }
            else
            {
                //Only mark one row as valid
                rows[0][validColumnName] = true;
            }
        }
        finally
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }


    /// <summary>
    /// A fresh provider is built for each Load and Save and disposed by the caller. The controller
    /// ID is bound to the delete, insert and update procedures and the other three columns only to
    /// insert and update, so the delete procedure receives only the controller ID.
    /// </summary>
    private static IDBProvider CreateDBProvider()
    {
        var dbProvider = DataAccessManager.NewProjectDataSetProvider("del_SlcToPowerLookupFunctionMap", "ins_SlcToPowerLookupFunctionMap", "sel_SlcToPowerLookupFunctMapAll", "upd_SlcToPowerLookupFunctMap");
        dbProvider.AddColumnToDataSetCommands(DataTable.Columns[switchLegControllerIdColumnName], "@SwitchLegControllerID", DataSetCommandTypes.Delete | DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
        dbProvider.AddColumnToDataSetCommands(DataTable.Columns[multiplierColumnName], "@Multiplier", DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
        dbProvider.AddColumnToDataSetCommands(DataTable.Columns[powerLookupFunctionColumnName], "@PowerLookupFunction", DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
        dbProvider.AddColumnToDataSetCommands(DataTable.Columns[modelIdColumnName], "@ModelId", DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
        return dbProvider;
    }
}
