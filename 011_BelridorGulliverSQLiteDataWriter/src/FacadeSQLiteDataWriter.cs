/*
 * Builds the Facade table row for a FacadeData object through a single writer created on first
 * use. GetDataDictionary keys each value by a FacadeTableColumns member name, and input of any
 * other type yields an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class FacadeSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static FacadeSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static FacadeSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer exists, this check returns without locking; the inner check
                // under the lock keeps creation to a single writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new FacadeSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Facade; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            FacadeData facadeData = dataObject as FacadeData;
            var dictionary = new Dictionary<string, object>();
            if (facadeData != null)
            {
                // Column names come from FacadeTableColumns referenced directly, not through
                // SQLiteDBInfo as in the other writers. The key strings are therefore that enum's
                // member names, for example "AngleInDegrees".
                dictionary.Add(FacadeTableColumns.ObjectID.ToString(), facadeData.ObjectID);
                dictionary.Add(FacadeTableColumns.ParentID.ToString(), facadeData.ParentID);
                dictionary.Add(FacadeTableColumns.ParentType.ToString(), facadeData.ParentType);
                dictionary.Add(FacadeTableColumns.Etag.ToString(), facadeData.Etag);
                dictionary.Add(FacadeTableColumns.SortOrder.ToString(), facadeData.SortOrder);

                dictionary.Add(FacadeTableColumns.Description.ToString(), facadeData.Description);
                // AngleInDegrees and the two direct-sun adjustments are copied unchanged; no range
                // limit or unit conversion happens here.
                dictionary.Add(FacadeTableColumns.AngleInDegrees.ToString(), facadeData.AngleInDegrees);
                dictionary.Add(FacadeTableColumns.DirectSunStartAdjustment.ToString(), facadeData.DirectSunStartAdjustment);
                dictionary.Add(FacadeTableColumns.DirectSunEndAdjustment.ToString(), facadeData.DirectSunEndAdjustment);
            }
            return dictionary;
        }
    }
}
