/*
 * Maps a daylighting group record onto the daylighting group table's columns, through a per-class
 * shared writer created on first use. GetDataDictionary checks the record type, then fills a new
 * dictionary. The common identity and ordering fields go in first, followed by the group's
 * integration ID, name and default-group flag.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaylightingGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DaylightingGroupSQLiteDataWriter()
        {
        }

        private static DaylightingGroupSQLiteDataWriter instance = null;
        /// <summary>
        /// The lock and instance fields are static to this class, so this writer's singleton is
        /// separate from every other writer's singleton.
        /// </summary>
        public static DaylightingGroupSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaylightingGroupSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // The table is fixed for this writer and never depends on the record passed to
                // GetDataDictionary.
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DaylightingGroup;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Anything other than a DaylightingGroupData, including null, yields an empty
            // dictionary rather than an error.
            DaylightingGroupData daylightingGroupData = dataObject as DaylightingGroupData;

            Dictionary<string, object> propertyValues = new();

            if (daylightingGroupData != null)
            {
                // Keys come from column enum member names. Dictionary.Add throws if a key repeats,
                // so each column member may be added only once here.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.ObjectId.ToString(), daylightingGroupData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.ParentID.ToString(), daylightingGroupData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.ParentType.ToString(), daylightingGroupData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.Etag.ToString(), daylightingGroupData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.SortOrder.ToString(), daylightingGroupData.SortOrder);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.IntegrationID.ToString(), daylightingGroupData.IntegrationID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.Name.ToString(), daylightingGroupData.Name);
                // A matching record yields eight entries, with IsDefaultGroup as the last one
                // added.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingGroupTableColumns.IsDefaultGroup.ToString(), daylightingGroupData.IsDefaultGroup);
            }

            return propertyValues;
        }
    }
}
