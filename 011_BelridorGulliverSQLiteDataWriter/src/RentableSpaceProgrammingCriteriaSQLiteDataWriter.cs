/*
 * Maps one guest-room programming rule record to a column/value dictionary for the
 * RentableSpaceProgrammingCriteria table. Instance returns one lazily created, shared writer, and
 * SQLiteTable names the table. GetDataDictionary copies twenty-one properties of a
 * RentableSpaceProgrammingCriteriaData into entries keyed by
 * RentableSpaceProgrammingCriteriaTableColumns member names. A null argument or any other record
 * type yields an empty dictionary rather than an exception.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RentableSpaceProgrammingCriteriaSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// private members
        /// </summary>
        private static RentableSpaceProgrammingCriteriaSQLiteDataWriter instance;
        /// <summary>
        /// Static lock used only while the singleton is first created.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Public methods
        /// </summary>
        public static RentableSpaceProgrammingCriteriaSQLiteDataWriter Instance
        {
            get
            {
                // The outer check avoids locking after creation; the re-check inside the lock
                // keeps two racing threads from each building a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RentableSpaceProgrammingCriteriaSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.RentableSpaceProgrammingCriteria; }
        }

        /// <summary>
        /// Get a dictionary of DB columns and its corresponding values. This dictionary is used to construct an SQL query.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null for a null argument or any type other than
            // RentableSpaceProgrammingCriteriaData; the block below is then skipped.
            RentableSpaceProgrammingCriteriaData rentableSpaceProgrammingCriteriaData = dataObject as RentableSpaceProgrammingCriteriaData;

            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            if (rentableSpaceProgrammingCriteriaData != null)
            {
                // ObjectID and ExtendedObjectID are stored as two independent columns; this method
                // does not derive one from the other.
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.ObjectID.ToString(), rentableSpaceProgrammingCriteriaData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.ExtendedObjectID.ToString(), rentableSpaceProgrammingCriteriaData.ExtendedObjectID);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.ParentID.ToString(), rentableSpaceProgrammingCriteriaData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.ParentType.ToString(), rentableSpaceProgrammingCriteriaData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.Etag.ToString(), rentableSpaceProgrammingCriteriaData.Etag);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.SortOrder.ToString(), rentableSpaceProgrammingCriteriaData.SortOrder);
                // The action, rented-space state, automation flag, initial guest entry flag and
                // turndown flag are copied unchanged. Any combination the data object allows is
                // written as it stands.
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.RoomProgrammingAction.ToString(), rentableSpaceProgrammingCriteriaData.RoomProgrammingAction);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.RentedSpaceState.ToString(), rentableSpaceProgrammingCriteriaData.RentedSpaceState);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.ISAUTOMATIONENABLED.ToString(), rentableSpaceProgrammingCriteriaData.IsAutomationEnabled);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.INITIALGUESTENTRYPENDING.ToString(), rentableSpaceProgrammingCriteriaData.InitialGuestEntryPending);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.ISTURNDOWNSERVICEACTIVATED.ToString(), rentableSpaceProgrammingCriteriaData.IsTurnDownServiceActivated);
                // The time-of-day window is stored as a start time and an end time, each with its
                // own offset column. Nothing here combines a time with its offset or checks that
                // the start precedes the end.
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.TimeOfDayStartTime.ToString(), rentableSpaceProgrammingCriteriaData.TimeOfDayStartTime);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.TimeOfDayStartOffset.ToString(), rentableSpaceProgrammingCriteriaData.TimeOfDayStartOffset);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.TimeOfDayEndTime.ToString(), rentableSpaceProgrammingCriteriaData.TimeOfDayEndTime);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.TimeOfDayEndOffset.ToString(), rentableSpaceProgrammingCriteriaData.TimeOfDayEndOffset);
                // The date range is four separate month and day columns. No check is made that the
                // day fits the month or that the range is in order, so a window running across
                // year end is stored like any other.
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.StartMonthOfYear.ToString(), rentableSpaceProgrammingCriteriaData.StartMonthOfYear);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.StartDayOfMonth.ToString(), rentableSpaceProgrammingCriteriaData.StartDayOfMonth);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.EndMonthOfYear.ToString(), rentableSpaceProgrammingCriteriaData.EndMonthOfYear);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.EndDayOfMonth.ToString(), rentableSpaceProgrammingCriteriaData.EndDayOfMonth);
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.AccessType.ToString(), rentableSpaceProgrammingCriteriaData.AccessType);
                // The programming model reference is stored as given, without checking that it
                // points at an existing record.
                dataDictionary.Add(SQLiteDBInfo.RentableSpaceProgrammingCriteriaTableColumns.RefProgrammingModelID.ToString(), rentableSpaceProgrammingCriteriaData.RefProgrammingModelID);
            }
            // Returned filled for a matching record, empty otherwise.
            return dataDictionary;
        }
    }
}
