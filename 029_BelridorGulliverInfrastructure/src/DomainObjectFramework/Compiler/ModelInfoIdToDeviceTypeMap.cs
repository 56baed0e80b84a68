/*
 * Keeps one in-memory table that pairs each model info id with a device type, keyed by model info
 * id, inside a DataSet built on first use with invariant culture. The first read of Instance
 * creates the object and fills the table from the project database. After that, the static methods
 * add pairs, look them up in either direction, clear the table or save it, and all of them share
 * that one table through Instance. As a compiler processor it clears the table before a compile
 * and saves it afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    public class ModelInfoIdToDeviceTypeMap : CompilerProcessorBase, IDisposable
    {
        // Constants
        private const string modelInfoIdToDeviceTypeMapTableName = "ModelInfoIdToDeviceTypeMap";
        private const string modelInfoIdColumnName = "ModelInfoId";
        private const string deviceTypeColumnName = "DeviceType";

        // ModelInfo DataSet and DataTable
        private DataSet dataSet;
        private DataRowCollection modelInfoIdToDeviceTypeMapDataRows;
        private DataTable modelInfoIdToDeviceTypeMapDataTable;
        /// <summary>
        /// The single shared object, set on the first read of Instance and never set back to null
        /// here.
        /// </summary>
        private static ModelInfoIdToDeviceTypeMap instance;

        /// <summary>
        /// Private, so Instance is the only way this code creates an object of this type.
        /// </summary>
        private ModelInfoIdToDeviceTypeMap()
        {
        }

        public static ModelInfoIdToDeviceTypeMap Instance
        {
            get
            {
                if (instance == null)
                {
                    // The field is assigned before Load runs because Load reads Instance again; if
                    // the field were still null, that read would come back into this branch and
                    // recurse without end.
                    instance = new ModelInfoIdToDeviceTypeMap();
                    Load();
                }

                return instance;
            }
        }

        /// <summary>
        /// This is the Rows collection of the same table that Select queries, so rows added through
        /// it are seen by the lookups.
        /// </summary>
        private DataRowCollection ModelInfoIdToDeviceTypeMapDataRows
        {
            get
            {
                if (modelInfoIdToDeviceTypeMapDataRows == null)
                {
                    modelInfoIdToDeviceTypeMapDataRows = DataSet.Tables[modelInfoIdToDeviceTypeMapTableName].Rows;
                }

                return modelInfoIdToDeviceTypeMapDataRows;
            }
        }

        private DataTable ModelInfoIdToDeviceTypeMapDataTable
        {
            get
            {
                if (modelInfoIdToDeviceTypeMapDataTable == null)
                {
                    modelInfoIdToDeviceTypeMapDataTable = DataSet.Tables[modelInfoIdToDeviceTypeMapTableName];
                }

                return modelInfoIdToDeviceTypeMapDataTable;
            }
        }

        /// <summary>
        /// Built once, with a uint ModelInfoId column, a byte DeviceType column and ModelInfoId as
        /// the primary key.
        /// </summary>
        private DataSet DataSet
        {
            get
            {
                if (dataSet == null)
                {
                    dataSet = new DataSet();
                    dataSet.Locale = CultureInfo.InvariantCulture;

                    // Create ModelInfoIdToDeviceTypeMap DataTable
                    DataTable modelInfoIdToDeviceTypeMapTable = new DataTable(modelInfoIdToDeviceTypeMapTableName);
                    modelInfoIdToDeviceTypeMapTable.Locale = CultureInfo.InvariantCulture;
                    DataColumn modelInfoIdColumn = new DataColumn(modelInfoIdColumnName, typeof(uint));
                    DataColumn deviceTypeColumn = new DataColumn(deviceTypeColumnName, typeof(byte));
                    modelInfoIdToDeviceTypeMapTable.Columns.Add(modelInfoIdColumn);
                    modelInfoIdToDeviceTypeMapTable.Columns.Add(deviceTypeColumn);
                    // With this key, adding a row whose id is already present throws a
                    // ConstraintException, which Add avoids by looking the id up first.
                    modelInfoIdToDeviceTypeMapTable.PrimaryKey = new DataColumn[] { modelInfoIdColumn };
                    dataSet.Tables.Add(modelInfoIdToDeviceTypeMapTable);
                }

                return dataSet;
            }
        }

        /// <summary>
        /// An id that is already present keeps its first device type. For example, Add(7, 2)
        /// followed by Add(7, 5) leaves 7 mapped to 2.
        /// </summary>
        public static void Add(uint modelInfoId, byte deviceType)
        {
            var deviceTypeFromModelInfoId = GetDeviceType(modelInfoId);
            if (deviceTypeFromModelInfoId == null)
            {
                Instance.ModelInfoIdToDeviceTypeMapDataRows.Add(new object[] { modelInfoId, deviceType });
            }
        }

        public static byte? GetDeviceType(uint modelInfoId)
        {
            // The filter is formatted with G and the invariant culture, so an id of 42 gives
            // "ModelInfoId=42 " with no digit grouping. Because the id is the primary key, at most
            // one row can match.
            DataRow[] rows = Instance.ModelInfoIdToDeviceTypeMapDataTable.Select(String.Format(CultureInfo.InvariantCulture,
                                                            "{0}={1:G} ", modelInfoIdColumnName, modelInfoId));
            if (rows.Length > 0)
            {
                return GetDeviceTypeValue(rows[0]);
            }

            return null;
        }

        public static List<uint> GetAllModelInfoIds(byte deviceType)
        {
            // Unlike GetDeviceType, this filter can match many rows, since device type is not
            // unique.
            DataRow[] rows = Instance.ModelInfoIdToDeviceTypeMapDataTable.Select(String.Format(CultureInfo.InvariantCulture,
                                                                "{0}={1:G}", deviceTypeColumnName, deviceType));
            if (rows.Length > 0)
            {
                List<uint> modelInfoIdList = new List<uint>();
                foreach (DataRow row in rows)
                { 
                    var modelInfoId = GetModelInfoIdValue(row);
                    modelInfoIdList.Add(modelInfoId);
                }
                return modelInfoIdList;
            }

            // When no row matches, the method returns null rather than an empty list, so callers
            // must check for null.
            return null;
        }

        /// <summary>
        /// Reset empties the table with Clear, which removes rows without marking them Deleted. The
        /// del_MdlInfoIdToDevTypeMapAll command is run and its provider disposed before the table
        /// is written through a separate provider.
        /// </summary>
        public static void Save()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_MdlInfoIdToDevTypeMapAll"))
            {
                dbProvider.ExecuteNonQuery();
            }
            SaveModelInfoIdToDeviceTypeMapTable();
        }

        public static void Load()
        {
            LoadModelInfoIdToDeviceTypeMapTable();
        }

        public static void Reset()
        {
            Instance.ModelInfoIdToDeviceTypeMapDataTable.Clear();
        }

        private static uint GetModelInfoIdValue(DataRow dataRow)
        {
            // This is an unboxing cast, so the stored value must be a uint; a DBNull value would
            // throw InvalidCastException.
            return (uint)dataRow[modelInfoIdColumnName];
        }
        private static byte GetDeviceTypeValue(DataRow dataRow)
        {
            return (byte)dataRow[deviceTypeColumnName];
        }
        private static IDBProvider CreateModelInfoIdToDeviceTypeMapDBProvider()
        {
            // The provider is given the delete, insert, select and update procedures. ModelInfoID
            // is bound to delete, insert and update. DeviceType is bound only to insert and
            // update, because delete identifies a row by its id alone.
            IDBProvider dbProvider = DataAccessManager.NewProjectDataSetProvider("del_ModelInfoIdToDeviceTypeMap", "ins_ModelInfoIdToDeviceTypeMap", "sel_ModelInfoIdToDevTypeMapAll", "upd_ModelInfoIdToDeviceTypeMap");
            dbProvider.AddColumnToDataSetCommands(Instance.ModelInfoIdToDeviceTypeMapDataTable.Columns[modelInfoIdColumnName],
                                                    "@ModelInfoID",
                                                    DataSetCommandTypes.Delete | DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
            dbProvider.AddColumnToDataSetCommands(Instance.ModelInfoIdToDeviceTypeMapDataTable.Columns[deviceTypeColumnName],
                                                    "@DeviceType",
                                                    DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
            return dbProvider;
        }

        private static void LoadModelInfoIdToDeviceTypeMapTable()
        {
            // The table is cleared first so that a reload does not mix old rows with the loaded
            // ones.
            Instance.ModelInfoIdToDeviceTypeMapDataTable.Clear();
            using (IDBProvider dbProvider = CreateModelInfoIdToDeviceTypeMapDBProvider())
            {
                dbProvider.LoadDataTable(Instance.ModelInfoIdToDeviceTypeMapDataTable);
            }
        }

        private static void SaveModelInfoIdToDeviceTypeMapTable()
        {
            using (IDBProvider dbProvider = CreateModelInfoIdToDeviceTypeMapDBProvider())
            {
                dbProvider.SaveDataTable(Instance.ModelInfoIdToDeviceTypeMapDataTable);
            }
        }

        /// <summary>
        /// This empties the table so a compile starts with no pairs from earlier data.
        /// </summary>
        public override void OnBeforeCompile()
        {
            Reset();
        }

        /// <summary>
        /// This writes whatever pairs the compile added.
        /// </summary>
        public override void OnAfterCompile()
        {
            Save();
        }

        public override string Description
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEL_3_LK_Str_570_Saving_Model_Info_Id_to_Device_Type_Map, null);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only the DataSet is released here; no finalizer is declared here, so a call with
        /// disposing false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Release managed resources
            if (disposing)
            {
                if (this.dataSet != null)
                {
                    this.dataSet.Dispose();
                    this.dataSet = null;
                }
            }
        }
    }
}
