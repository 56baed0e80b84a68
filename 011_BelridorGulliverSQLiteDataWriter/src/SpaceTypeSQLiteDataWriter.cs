/*
 * Writes space types into TABLE_SPACE_TYPE, one row per SpaceTypeData with its identity columns,
 * name and colour channels. The rows go through SQLiteDataWriterBase.Write, which builds them for
 * each system present in the data provider and skips empty ones.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SpaceTypeSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static SpaceTypeSQLiteDataWriter instance;

        /// <summary>
        /// Lazily creates the single writer; the check repeated inside the lock covers threads that
        /// pass the outer check together.
        /// </summary>
        public static SpaceTypeSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SpaceTypeSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.SpaceType;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> tableRow = new Dictionary<string, object>();
            // The as-cast leaves data null for other object types, and the empty dictionary
            // returned then tells the base writer to drop the object.
            SpaceTypeData data = dataObject as SpaceTypeData;

            if (data != null)
            {
                tableRow.Add(SpaceTypeTableColumns.ObjectID.ToString(), data.ObjectID);
                tableRow.Add(SpaceTypeTableColumns.ParentID.ToString(), data.ParentID);
                tableRow.Add(SpaceTypeTableColumns.ParentType.ToString(), data.ParentType);
                tableRow.Add(SpaceTypeTableColumns.Etag.ToString(), data.Etag);
                tableRow.Add(SpaceTypeTableColumns.SortOrder.ToString(), data.SortOrder);
                tableRow.Add(SpaceTypeTableColumns.Name.ToString(), data.Name);

                // Transparency, Red, Green and Blue are copied as they are, with no range check,
                // so the stored values are whatever SpaceTypeData holds.
                tableRow.Add(SpaceTypeTableColumns.Transparency.ToString(), data.Transparency);
                tableRow.Add(SpaceTypeTableColumns.Red.ToString(), data.Red);
                tableRow.Add(SpaceTypeTableColumns.Green.ToString(), data.Green);
                tableRow.Add(SpaceTypeTableColumns.Blue.ToString(), data.Blue);
            }

            return tableRow;
        }
    }
}
