/*
 * Supplies the EngravingPosition table row for an EngravingPositionData object as a dictionary
 * from column name to value. Because the constructor is private, Instance is the only way to
 * obtain a writer, and it creates that one writer lazily under a lock. SQLiteTable reports the
 * table, and GetDataDictionary maps the properties to columns.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class EngravingPositionSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static EngravingPositionSQLiteDataWriter instance;
        /// <summary>
        /// Private, so code outside this class cannot create a second writer; only Instance calls
        /// it.
        /// </summary>
        private EngravingPositionSQLiteDataWriter() { }
        private static readonly object objectLock = new object();
        public static EngravingPositionSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer has been created, this check returns at once without locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again under the lock so that two threads which both saw null
                        // still create only one writer.
                        if (instance == null)
                        {
                            instance = new EngravingPositionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.EngravingPosition; }
        }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or any other type leaves engravingPosition null and the dictionary
            // empty.
            EngravingPositionData engravingPosition = dataObject as EngravingPositionData;
            var dictionary = new Dictionary<string, object>();
            if (engravingPosition != null)
            {
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.ObjectID.ToString(), engravingPosition.ObjectID);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.ParentID.ToString(), engravingPosition.ParentID);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.ParentType.ToString(), engravingPosition.ParentType);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.Etag.ToString(), engravingPosition.Etag);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.SortOrder.ToString(), engravingPosition.SortOrder);
                // Name, EngravingText and IconCharacter are copied as they stand, including null
                // values; no trimming or length rule is applied here.
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.Name.ToString(), engravingPosition.Name);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.EngravingPositionInfoID.ToString(), engravingPosition.EngravingPositionInfoID);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.EngravingStyleID.ToString(), engravingPosition.EngravingStyleID);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.EngravingText.ToString(), engravingPosition.EngravingText);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.IconCharacter.ToString(), engravingPosition.IconCharacter);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.IconPosition.ToString(), engravingPosition.IconPosition);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.EngravingOption.ToString(), engravingPosition.EngravingOption);
                dictionary.Add(SQLiteDBInfo.EngravingPositionTableColumns.Xid.ToString(), engravingPosition.Xid);
            }
            return dictionary;
        }
    }
}
