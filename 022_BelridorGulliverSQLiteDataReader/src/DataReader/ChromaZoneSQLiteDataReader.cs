/*
 * Builds the change record for a saved chroma zone, read by ObjectID through the base class and
 * wrapped in a ChromaZoneDBData. The parent link is copied whenever the lookup gives a
 * ChromaZoneDBData. Only an insert adds a value, the zone name, and every other action adds
 * nothing and throws nothing.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    class ChromaZoneSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        /// <summary>
        /// Fixed property key for the name on insert; it is not taken from ChromaZoneTableColumns.
        /// </summary>
        private const uint NamePropertyId = 21;

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ChromaZone;

        public override System.Collections.Generic.IList<string> TableColumns => System.Enum.GetNames(typeof(SQLiteDBInfo.ChromaZoneTableColumns));

        public ChromaZoneSQLiteDataReader(uint systemId) : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new ChromaZoneDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            var chromaZoneDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ChromaZoneDBData;
            if (chromaZoneDBData == null)
            {
                //Do not populate anything
                return;
            }

            databaseModificationsDBData.ParentID = chromaZoneDBData.ParentID;
            databaseModificationsDBData.ParentType = chromaZoneDBData.ParentType;

            // Updates fall through with only ParentID and ParentType set.
            if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Insert)
            {
                databaseModificationsDBData.AddProperty(NamePropertyId, chromaZoneDBData.Name);
            }
        }
    }
}
