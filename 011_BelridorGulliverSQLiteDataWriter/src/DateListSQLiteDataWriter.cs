/*
 * Turns a date list record into column-name/value pairs for the date list table, and hands out one
 * lazily created shared writer through Instance. SQLiteTable reports the fixed target table.
 * GetDataDictionary builds a new dictionary on every call, keyed by the names of the column enum
 * members.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DateListSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DateListSQLiteDataWriter()
        {
        }

        private static DateListSQLiteDataWriter instance = null;
        /// <summary>
        /// The outer null test skips the lock once the writer exists. The inner test, inside the
        /// lock, stops two threads that both saw null from each creating a writer. The public
        /// constructor still lets callers build separate instances.
        /// </summary>
        public static DateListSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DateListSQLiteDataWriter();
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
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DateList;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or an object of another type leaves this null, so an empty
            // dictionary is returned instead of an exception.
            DateListData dateListData = dataObject as DateListData;

            Dictionary<string, object> propertyValues = new();

            if (dateListData != null)
            {
                // Each key is the enum member's name, so ObjectId becomes "ObjectId", and renaming
                // a member changes the key. A matching record yields seven entries.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.ObjectId.ToString(), dateListData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.ParentID.ToString(), dateListData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.ParentType.ToString(), dateListData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.Etag.ToString(), dateListData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.SortOrder.ToString(), dateListData.SortOrder);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.RecurrenceOverrideSetting.ToString(), dateListData.RecurrenceOverrideSetting);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.DateListType.ToString(), dateListData.DateListType);
            }

            return propertyValues;
        }
    }
}
