/*
 * Writes space-type area associations into TABLE_SPACE_TYPE_AREA_ASSOCIATION. Each
 * SpaceTypeAreaAssociationData becomes a row holding the common identity columns (ObjectID,
 * ParentID, ParentType, Etag, SortOrder) plus AreaAssignedToID. The shared base collects these
 * rows per system and writes them with one insert-or-replace statement.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SpaceTypeAreaAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static SpaceTypeAreaAssociationSQLiteDataWriter instance;

        /// <summary>
        /// Created on first use; the second null check inside the lock keeps two racing first calls
        /// from building two writers.
        /// </summary>
        public static SpaceTypeAreaAssociationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SpaceTypeAreaAssociationSQLiteDataWriter();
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
                return SQLiteTables.SpaceTypeAreaAssociation;
            }
        }

        /// <summary>
        /// Objects of any other type produce an empty dictionary, which the base Write skips. This
        /// method can therefore be called with every object of a system and keeps only
        /// associations.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> tableRow = new Dictionary<string, object>();
            SpaceTypeAreaAssociationData data = dataObject as SpaceTypeAreaAssociationData;

            if (data != null)
            {
                tableRow.Add(SpaceTypeAreaAssociationTableColumns.ObjectID.ToString(), data.ObjectID);
                tableRow.Add(SpaceTypeAreaAssociationTableColumns.ParentID.ToString(), data.ParentID);
                tableRow.Add(SpaceTypeAreaAssociationTableColumns.ParentType.ToString(), data.ParentType);
                tableRow.Add(SpaceTypeAreaAssociationTableColumns.Etag.ToString(), data.Etag);
                tableRow.Add(SpaceTypeAreaAssociationTableColumns.SortOrder.ToString(), data.SortOrder);
                tableRow.Add(SpaceTypeAreaAssociationTableColumns.AreaAssignedToID.ToString(), data.AreaAssignedToID);
            }
            return tableRow;
        }
    }
}
