/*
 * Builds the change record for a saved control station. The base class reads the row by ObjectID,
 * and the reader overload of GetProcessorDBData wraps it in a ControlStationDBData.
 * PopulatePropertyData copies the parent link, then switches on the action. An insert sends just
 * the name under a fixed property key, while an update sends ten column values keyed by their
 * ControlStationTableColumns value. Any other action adds nothing and throws nothing.
 */
using System;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    class ControlStationSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        /// <summary>
        /// Fixed key for the name on insert, kept apart from the column enum used for updates, so
        /// the same name goes out under a different key depending on the action.
        /// </summary>
        private const uint NamePropertyId = 21;

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ControlStation;

        /// <summary>
        /// Column names of ControlStationTableColumns, in declaration order.
        /// </summary>
        public override System.Collections.Generic.IList<string> TableColumns => System.Enum.GetNames(typeof(SQLiteDBInfo.ControlStationTableColumns));

        public ControlStationSQLiteDataReader(uint systemId) : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new ControlStationDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null after the as-cast, whether from the lookup or a type mismatch, returns with
            // the change record unchanged.
            ControlStationDBData controlStationDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ControlStationDBData;
            if (controlStationDBData == null)
            {
                //Do not populate anything
                return;
            }

            databaseModificationsDBData.ParentID = controlStationDBData.ParentID;
            databaseModificationsDBData.ParentType = controlStationDBData.ParentType;

            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                case DatabaseUpdateActions.Insert:

                    databaseModificationsDBData.AddProperty(NamePropertyId, controlStationDBData.Name);
                    break;

                case DatabaseUpdateActions.Update:
                    // On update the name is sent again, this time keyed by its
                    // ControlStationTableColumns value, along with the other nine columns read
                    // from the same row.
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.Name, controlStationDBData.Name);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.BoxNumber, controlStationDBData.BoxNumber);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.ColorInfoId, controlStationDBData.ColorInfoId);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.CustomSortOrder, controlStationDBData.CustomSortOrder);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.HasTranslucentCover, controlStationDBData.HasTranslucentCover);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.PicoAdapterKitRequired, controlStationDBData.PicoAdapterKitRequired);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.ShadeGroupCount, controlStationDBData.ShadeGroupCount);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.SortOrder, controlStationDBData.SortOrder);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.UsePicoPedestal, controlStationDBData.UsePicoPedestal);
                    databaseModificationsDBData.AddProperty((uint)ControlStationTableColumns.ExtendedObjectID, controlStationDBData.ExtendedObjectID);
                    break;
            }
        }
    }
}
