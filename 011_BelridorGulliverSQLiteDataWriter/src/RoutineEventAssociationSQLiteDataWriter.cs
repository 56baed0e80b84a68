/*
 * Builds the row values for the routine-event association table from a RoutineEventAssociationData
 * object. One writer is shared and is created lazily by Instance. SQLiteTable names the target
 * table. GetDataDictionary records the association's identity, parent, ETag and sort order, and
 * also the time-clock event it is assigned to and whether that event is enabled.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RoutineEventAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// This lock object is owned by this class only, so its lazy creation is independent of the
        /// other writers.
        /// </summary>
        private static readonly object objectLock = new object();
        private static RoutineEventAssociationSQLiteDataWriter instance;
        public static RoutineEventAssociationSQLiteDataWriter Instance
        {
            get
            {
                // The first test avoids the lock once a writer exists. The second test, inside the
                // lock, stops two threads that both saw null from each building one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RoutineEventAssociationSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RoutineEventAssociation;
        /// <summary>
        /// A null argument or one of another data type gives an empty dictionary. The as cast
        /// yields null instead of throwing an InvalidCastException.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            RoutineEventAssociationData routineEventAssociationData = dataObject as RoutineEventAssociationData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // For a valid association there are seven entries. Keys are the ToString texts of the
            // column identifiers, and Add throws if any text repeats.
            if (routineEventAssociationData != null)
            {
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.ObjectID.ToString(), routineEventAssociationData.ObjectID);
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.ParentID.ToString(), routineEventAssociationData.ParentID);
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.ParentType.ToString(), routineEventAssociationData.ParentType);
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.Etag.ToString(), routineEventAssociationData.Etag);
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.SortOrder.ToString(), routineEventAssociationData.SortOrder);
                // TimeClockEventAssignedToID and TimeClockEventEnabled are copied straight from
                // the object. Whether the referenced event exists is not checked here.
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.TimeClockEventAssignedToID.ToString(), routineEventAssociationData.TimeClockEventAssignedToID);
                myDict.Add(SQLiteDBInfo.RoutineEventAssociationTableColumns.TimeClockEventEnabled.ToString(), routineEventAssociationData.TimeClockEventEnabled);
            }
            return myDict;
        }
    }
}
