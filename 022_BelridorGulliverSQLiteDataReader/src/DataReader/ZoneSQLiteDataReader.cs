/*
 * Reads zone rows for one system and fills zone change records with the zone's parent and the
 * properties the change action touched. Rows from the base-class queries become ZoneDBData objects
 * through GetProcessorDBData(reader). PopulatePropertyData looks the changed zone up by the
 * record's object ID, copies its parent ID and type, then adds property values keyed by column
 * codes that depend on whether the change was an insert or an update.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    public class ZoneSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Overriden Properties

        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.Zone; }
        }

        public override IList<string> TableColumns
        {
            // Enum.GetNames returns the ZoneTableColumns names ordered by their numeric values, so
            // the column list follows that enum.
            get { return Enum.GetNames(typeof (ZoneTableColumns)); }
        }

        #endregion
        public ZoneSQLiteDataReader(uint systemId)
            : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            // The reader must already be on a row, because ProcessorDBDataReaderBase calls this
            // only after Read has returned true.
            return new ZoneDBData(reader);
        }

        #region ITweakedPropertyDataBuilder Members

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The `as` cast gives null when no zone is found or the object is not ZoneDBData; the
            // record is then left untouched, without even a parent.
            var zoneDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ZoneDBData;
            if (zoneDBData != null)
            {
                databaseModificationsDBData.ParentID = zoneDBData.ParentID;
                databaseModificationsDBData.ParentType = zoneDBData.ParentType;
                // Only Insert and Update add properties; any other action leaves the record with
                // just the parent ID and type.
                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    case DatabaseUpdateActions.Insert:
                        // An insert records only the name, and it is keyed by the generic
                        // ObjectSQLiteColumns.Name code rather than a ZoneTableColumns code.
                        databaseModificationsDBData.AddProperty((uint)ObjectSQLiteColumns.Name, zoneDBData.Name);
                        break;
                    case DatabaseUpdateActions.Update:
                        // An update records every zone column, changed or not, each keyed by its
                        // ZoneTableColumns numeric value.
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.Name, zoneDBData.Name);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.AddressOnLink, zoneDBData.AddressOnLink);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.ControlType, zoneDBData.ControlType);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.Etag, zoneDBData.Etag);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.IntegrationID, zoneDBData.IntegrationId);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.IsZoneExposed, zoneDBData.IsZoneExposed);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.RaiseLowerConfiguration, zoneDBData.RaiseLowerConfiguration);
                        databaseModificationsDBData.AddProperty((uint) ZoneTableColumns.SortOrder, zoneDBData.SortOrder);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.ZoneDesc, zoneDBData.ZoneDesc);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.ZoneMasterID, zoneDBData.ZoneMasterId);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.ZoneNumber, zoneDBData.ZoneNumber);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.ZoneType, zoneDBData.ZoneType);
                        databaseModificationsDBData.AddProperty((uint)ZoneTableColumns.ExtendedObjectID, zoneDBData.ExtendedObjectID);
                        break;
                }
            }
        }
        #endregion
    }
}
