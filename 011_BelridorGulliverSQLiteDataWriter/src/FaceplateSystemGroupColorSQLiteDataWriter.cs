/*
 * Builds the column map for one faceplate system group colour row, keyed by the column names of
 * the faceplate system group colour table. Callers reach the writer only through the lazily
 * created static Instance. The base class receives the map from GetDataDictionary. The table the
 * writer targets is fixed by SQLiteTable. Input of any other type, or null, yields an empty map.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class FaceplateSystemGroupColorSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton implementations
        /// <summary>
        /// Guards only the first creation of instance; once the field is set, Instance reads it
        /// without ever taking this lock.
        /// </summary>
        private static object objectLock = new object();
        /// <summary>
        /// Stays null until Instance is first read, so the writer is built on demand and then
        /// reused for every later write.
        /// </summary>
        private static FaceplateSystemGroupColorSQLiteDataWriter instance = null;
        /// <summary>
        /// Only one thread can acquire the lock at a time and the second thread will always see a non null value for instance.
        /// </summary>
        public static FaceplateSystemGroupColorSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null) //Outer if condtion to check if instance is null, so that no extra work of acquiring lock and checking again and again.
                {
                    lock (objectLock) //making sure that only one thread can acquire the lock at a time.
                    {
                        if (instance == null) //making sure the instance is initialized only once, even if multiple threads might reach here.
                        {
                            instance = new FaceplateSystemGroupColorSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Singleton implementations

        /// <summary>
        /// Returns the same table on every call, which ties every column map this writer builds to
        /// the faceplate system group colour table.
        /// </summary>
        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.FaceplateSystemGroupColor; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> colData = new Dictionary<string, object>();
            // The as cast gives null both for a null argument and for any other data type, so such
            // input skips the block and an empty map is returned instead of an exception.
            FaceplateSystemGroupColorData faceplateSystemGroupColor = dataObject as FaceplateSystemGroupColorData;
            if (faceplateSystemGroupColor != null)
            {
                // Keys are the enum member names produced by ToString, so renaming a column member
                // renames the key; Add would throw if the same column were added twice.
                colData.Add(FaceplateSystemGroupColorTableColumns.ObjectID.ToString(), faceplateSystemGroupColor.ObjectID);
                colData.Add(FaceplateSystemGroupColorTableColumns.ParentID.ToString(), faceplateSystemGroupColor.ParentID);
                colData.Add(FaceplateSystemGroupColorTableColumns.ParentType.ToString(), faceplateSystemGroupColor.ParentType);
                colData.Add(FaceplateSystemGroupColorTableColumns.Etag.ToString(), faceplateSystemGroupColor.Etag);
                colData.Add(FaceplateSystemGroupColorTableColumns.SortOrder.ToString(), faceplateSystemGroupColor.SortOrder);
                colData.Add(FaceplateSystemGroupColorTableColumns.Name.ToString(), faceplateSystemGroupColor.Name);
                colData.Add(FaceplateSystemGroupColorTableColumns.GroupInfo.ToString(), faceplateSystemGroupColor.GroupInfo);
                colData.Add(FaceplateSystemGroupColorTableColumns.ColorInfo.ToString(), faceplateSystemGroupColor.ColorInfo);
                // HasTranslucentLid is the last of the nine columns, so a matching object always
                // yields exactly nine entries.
                colData.Add(FaceplateSystemGroupColorTableColumns.HasTranslucentLid.ToString(), faceplateSystemGroupColor.HasTranslucentLid);
            }
            return colData;
        }
    }
}
