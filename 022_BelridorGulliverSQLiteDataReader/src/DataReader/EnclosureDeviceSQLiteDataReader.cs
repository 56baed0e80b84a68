/*
 * Builds the change record for a saved enclosure device. The base class reads the row by ObjectID,
 * and the reader overload of GetProcessorDBData wraps it in an EnclosureDeviceDBData.
 * PopulatePropertyData copies the parent link. Only an insert adds values; an update or any other
 * action leaves just the parent link and throws nothing.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    public class EnclosureDeviceSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        /// <summary>
        /// Fixed property keys used on insert; the two short label keys carry the serial number and
        /// its state.
        /// </summary>
        private const uint ShortLabelPropertyId = 9;
        private const uint ShortLabelStatePropertyId = 16;
        private const uint DeviceClassPropertyId = 20;

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.EnclosureDevice;
        public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.EnclosureDeviceTableColumns));

        public EnclosureDeviceSQLiteDataReader(uint systemId) : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new EnclosureDeviceDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            EnclosureDeviceDBData enclosureDeviceDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as EnclosureDeviceDBData;
            // A null after the as-cast returns at once, before even the parent link is copied.
            if (enclosureDeviceDBData == null)
            {
                return;
            }

            databaseModificationsDBData.ParentID = enclosureDeviceDBData.ParentID;
            databaseModificationsDBData.ParentType = enclosureDeviceDBData.ParentType;

            if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Insert)
            {
                databaseModificationsDBData.AddProperty(ShortLabelPropertyId, enclosureDeviceDBData.SerialNumber);
                databaseModificationsDBData.AddProperty(ShortLabelStatePropertyId, enclosureDeviceDBData.SerialNumberState);
                databaseModificationsDBData.AddProperty(DeviceClassPropertyId, enclosureDeviceDBData.DeviceClass);
            }
        }
    }
}
