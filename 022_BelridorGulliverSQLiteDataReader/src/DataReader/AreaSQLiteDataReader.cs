/*
 * Turns a changed area into the parent link and property list of its modification record, reading
 * the stored row by object ID through the inherited lookup. Only new areas get a property: their
 * name, keyed by its table column. Other actions get just the parent ID and type.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    class AreaSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        public override SQLiteTables SQLiteTable => SQLiteTables.Area;
        /// <summary>
        /// Column names come from AreaTableColumns, so each member of that enum is one selected
        /// column.
        /// </summary>
        public override IList<string> TableColumns => typeof(AreaTableColumns).GetEnumNames();

        public AreaSQLiteDataReader(uint systemId) 
            : base(systemId)
        {
        }
                    
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new AreaDBData(reader);
        }

        /// <summary>
        /// Populate Property Data
        /// </summary>
        /// <param name="databaseModificationsDBData">Database modifications database data</param>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as-cast yields null for a missing row or another data type, and the record is
            // then left as it was.
            var databaseData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as AreaDBData;
            if (databaseData != null)
            {
                databaseModificationsDBData.ParentID = databaseData.ParentID;
                databaseModificationsDBData.ParentType = databaseData.ParentType;
                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    case DatabaseUpdateActions.Insert:
                        databaseModificationsDBData.AddProperty(
                           (uint)AreaTableColumns.Name, databaseData.Name);
                        break;
                }
            }
        }
    }
}
