/*
 * Maps a pair of occupancy group IDs to a row of the dependent occupancy groups table. No object
 * ID, parent, Etag or sort order columns are written, only the two group IDs. Instance supplies a
 * shared writer created on first use.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DependentOccupancyGroupsSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DependentOccupancyGroupsSQLiteDataWriter()
        {
        }

        private static DependentOccupancyGroupsSQLiteDataWriter instance = null;
        /// <summary>
        /// Double-checked creation under this class's own static lock returns the same writer after
        /// the first call.
        /// </summary>
        public static DependentOccupancyGroupsSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DependentOccupancyGroupsSQLiteDataWriter();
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
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DependentOccupancyGroups;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or any other record type yields an empty dictionary.
            DependentOccupancyGroupsData dependentOccupancyGroupsData = dataObject as DependentOccupancyGroupsData;

            Dictionary<string, object> propertyValues = new();

            if (dependentOccupancyGroupsData != null)
            {
                // The key comes from the enum member OccupancyGroupId, while the value comes from
                // the property OccupancyGroupID. A matching record gives a two-entry dictionary,
                // and the method does not check whether the two IDs are equal.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DependentOccupancyGroupsTableColumns.OccupancyGroupId.ToString(), dependentOccupancyGroupsData.OccupancyGroupID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DependentOccupancyGroupsTableColumns.DependentOccupancyGroupId.ToString(), dependentOccupancyGroupsData.DependentOccupancyGroupID);
            }

            return propertyValues;
        }
    }
}
