/*
 * Turns one changed smart-lamp object into the parent link and property list of its modification
 * record, reading the stored row by object ID through the inherited lookup. The record is filled
 * in place. Whenever a row is found, the parent ID and type are copied. Serial number,
 * serial-number state and device class are added only for newly created lamps.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    public class SmartLampSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        public override SQLiteTables SQLiteTable => SQLiteTables.SmartLamp;
        /// <summary>
        /// The column list is the enum's member names, so each enum member becomes one selected
        /// column.
        /// </summary>
        public override IList<string> TableColumns => typeof(SmartLampBaseTableColumns).GetEnumNames();

        public SmartLampSQLiteDataReader(uint systemId)
            : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new SmartLampDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as-cast gives null when the lookup returns nothing or another data type, and the
            // record is then left untouched.
            var databaseData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as SmartLampDBData;
            if (databaseData != null)
            {
                databaseModificationsDBData.ParentID = databaseData.ParentID;
                databaseModificationsDBData.ParentType = databaseData.ParentType;
                if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Insert)
                {
                    databaseModificationsDBData.AddProperty(
                      (uint)SmartLampBaseTableColumns.SerialNumber, databaseData.SerialNumber);
                    databaseModificationsDBData.AddProperty(
                      (uint)SmartLampBaseTableColumns.SerialNumberState, databaseData.SerialNumberState);
                    databaseModificationsDBData.AddProperty(
                      (uint)SmartLampBaseTableColumns.DeviceClass, databaseData.DeviceClass);
                }
            }
        }
    }
}
