/*
 * Builds the row values for the reusable-routine table from a ReusableRoutineData object, through
 * one shared writer that Instance creates on first use. SQLiteTable names the target table.
 * GetDataDictionary maps the routine's identity, parent link, ETag, sort order, name, color and
 * exception schedule type to column keys.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ReusableRoutineSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Each writer type has its own lock object, so creating this writer waits only on other
        /// threads that are creating this same writer.
        /// </summary>
        private static readonly object objectLock = new object();
        private static ReusableRoutineSQLiteDataWriter instance;
        public static ReusableRoutineSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: the cheap outer test avoids the lock after the first
                // call. The test repeated inside the lock keeps a thread that was blocked from
                // replacing an instance another thread has just made.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ReusableRoutineSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ReusableRoutine;
        /// <summary>
        /// Returns an empty dictionary when the argument is null or of another data type, since the
        /// as cast yields null rather than throwing.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            ReusableRoutineData reusableRoutineData = dataObject as ReusableRoutineData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // Only a real ReusableRoutineData fills the dictionary. In that case there are exactly
            // eight entries, one per column key below.
            if (reusableRoutineData != null)
            {
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.ObjectID.ToString(), reusableRoutineData.ObjectID);
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.ParentID.ToString(), reusableRoutineData.ParentID);
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.ParentType.ToString(), reusableRoutineData.ParentType);
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.Etag.ToString(), reusableRoutineData.Etag);
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.SortOrder.ToString(), reusableRoutineData.SortOrder);
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.Name.ToString(), reusableRoutineData.Name);
                // Values are stored as read from the object, with no conversion or range check
                // here. Dictionary.Add throws on a repeated key, so each column key may be added
                // only once.
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.Color.ToString(), reusableRoutineData.Color);
                myDict.Add(SQLiteDBInfo.ReusableRoutineTableColumns.ExceptionScheduleType.ToString(), reusableRoutineData.ExceptionScheduleType);
            }
            return myDict;
        }
    }
}
