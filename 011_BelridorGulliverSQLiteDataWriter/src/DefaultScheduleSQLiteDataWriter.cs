/*
 * Maps a default schedule record onto the default schedule table, after the common identity and
 * ordering columns. The record's name, day of week, occurrence and associated reusable routine ID
 * follow. A shared writer is created on first use of Instance. GetDataDictionary returns a new
 * dictionary per call, or an empty one for a record of another type.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DefaultScheduleSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DefaultScheduleSQLiteDataWriter()
        {
        }

        private static DefaultScheduleSQLiteDataWriter instance = null;
        /// <summary>
        /// The null check is repeated inside the lock, so two threads reaching it together still
        /// produce one writer.
        /// </summary>
        public static DefaultScheduleSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DefaultScheduleSQLiteDataWriter();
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
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DefaultSchedule;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A failed as cast gives null rather than throwing, so wrong input simply produces no
            // entries.
            DefaultScheduleData defaultScheduleData = dataObject as DefaultScheduleData;

            Dictionary<string, object> propertyValues = new();

            if (defaultScheduleData != null)
            {
                // Keys are the column enum member names. Add throws on a repeated key, so each
                // column may be added once.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.ObjectId.ToString(), defaultScheduleData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.ParentID.ToString(), defaultScheduleData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.ParentType.ToString(), defaultScheduleData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.Etag.ToString(), defaultScheduleData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.SortOrder.ToString(), defaultScheduleData.SortOrder);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.Name.ToString(), defaultScheduleData.Name);
                // DayOfWeek and Occurrence are stored as object values without interpretation or
                // validation here.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.DayOfWeek.ToString(), defaultScheduleData.DayOfWeek);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.Occurrence.ToString(), defaultScheduleData.Occurrence);
                // The routine ID is copied as is, with no check that such a routine exists. A
                // matching record yields nine entries.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DefaultScheduleTableColumns.AssociatedReusableRoutineId.ToString(), defaultScheduleData.AssociatedReusableRoutineId);
            }

            return propertyValues;
        }
    }
}
