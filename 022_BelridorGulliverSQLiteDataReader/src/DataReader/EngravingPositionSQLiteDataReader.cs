/*
 * Builds the change record for a saved engraving position. The base class reads the row by
 * ObjectID, and the reader overload of GetProcessorDBData wraps it in an EngarvingPositionDBData.
 * PopulatePropertyData copies the parent link, then switches on the action. An insert sends only
 * the engraving text under a fixed key, an update sends ten columns keyed by their
 * EngravingPositionTableColumns value, and any other action adds nothing.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    class EngravingPositionSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        /// <summary>
        /// Fixed key for the engraving text on insert, separate from the EngravingText column value
        /// used on update.
        /// </summary>
        private const uint EngravingTextPropertyId = 2061;

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.EngravingPosition;

        /// <summary>
        /// Column names of EngravingPositionTableColumns in declaration order, rebuilt on each
        /// read.
        /// </summary>
        public override System.Collections.Generic.IList<string> TableColumns => System.Enum.GetNames(typeof(SQLiteDBInfo.EngravingPositionTableColumns));

        public EngravingPositionSQLiteDataReader(uint systemId) : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new EngarvingPositionDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            EngarvingPositionDBData engarvingPositionDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as EngarvingPositionDBData;

            // Null after the as-cast means nothing is written to the change record, not even the
            // parent link.
            if (engarvingPositionDBData == null)
            {
                return;
            }

            databaseModificationsDBData.ParentID = engarvingPositionDBData.ParentID;
            databaseModificationsDBData.ParentType = engarvingPositionDBData.ParentType;

            // Actions other than Insert and Update match no case and throw nothing.
            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                case (DatabaseUpdateActions.Insert):
                    databaseModificationsDBData.AddProperty(EngravingTextPropertyId, engarvingPositionDBData.EngravingText);
                    break;
                case (DatabaseUpdateActions.Update):
                    // The engraving text goes out again here, keyed by its column value, with the
                    // option, style, icon, tag, order, name and id columns read from the same row.
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.EngravingText, engarvingPositionDBData.EngravingText);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.EngravingOption, engarvingPositionDBData.EngravingOption);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.EngravingPosID, engarvingPositionDBData.EngravingPositionInfoID);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.EngravingStyleID, engarvingPositionDBData.EngravingStyleID);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.Etag, engarvingPositionDBData.Etag);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.IconCharacter, engarvingPositionDBData.IconCharacter);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.IconPosition, engarvingPositionDBData.IconPosition);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.SortOrder, engarvingPositionDBData.SortOrder);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.Name, engarvingPositionDBData.Name);
                    databaseModificationsDBData.AddProperty((uint)EngravingPositionTableColumns.ExtendedObjectID, engarvingPositionDBData.ExtendedObjectID);
                    break;
            }

        }
    }

}
