/*
 * Maps one link between a rentable space and an area to a two-column dictionary for the
 * RentableSpaceAreaList table. It uses the same shared Instance, the SQLiteTable override and
 * GetDataDictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RentableSpaceAreaListSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// private members
        /// </summary>
        private static RentableSpaceAreaListSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// Public methods
        /// </summary>
        public static RentableSpaceAreaListSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: after the first call no lock is taken, and under the
                // lock only one thread constructs the writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RentableSpaceAreaListSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.RentableSpaceAreaList; }
        }

        /// <summary>
        /// Get a dictionary of DB columns and its corresponding values. This dictionary is used to construct an SQL query.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            RentableSpaceAreaListData rentableSpaceAreaListData = dataObject as RentableSpaceAreaListData;

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            if (rentableSpaceAreaListData != null)
            {
                // Unlike the other writers here, the row has no object id, parent or etag columns;
                // it holds only the two object ids. Each dictionary carries one pair, so a
                // rentable space linked to three areas needs three dictionaries with the same
                // RENTABLESPACEOBJECTID and different AREAOBJECTID values.
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceAreaListTableColumns.RentableSpaceObjectID.ToString(), rentableSpaceAreaListData.RentableSpaceObjectID);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceAreaListTableColumns.AreaObjectID.ToString(), rentableSpaceAreaListData.AreaObjectID);
            }
            return dataDictionary;
        }
    }
}
