/*
 * Maps a rentable-space state update command to the row of the
 * Assignment_Command_UpdateRentableSpaceState table. Its seven columns are keyed by the names of
 * AssignmentCommandUpdateRentableSpaceStateParameterColumns members. The shared writer comes from
 * Instance, and GetDataDictionary builds the column map that SQLiteDataWriterBase works with.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AssignmentCommandUpdateRentableSpaceStateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static AssignmentCommandUpdateRentableSpaceStateSQLiteDataWriter instance = null;
        /// <summary>
        /// Creates the single writer on first use under objectLock. Later calls return the same
        /// object without locking.
        /// </summary>
        public static AssignmentCommandUpdateRentableSpaceStateSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new AssignmentCommandUpdateRentableSpaceStateSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandUpdateRentableSpaceStateParameter;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // Anything that is not an AssignmentCommandUpdateRentableSpaceStateData, including
            // null, yields an empty map rather than an exception.
            var assignmentCommandUpdateRentableSpaceStateData = dataObject as AssignmentCommandUpdateRentableSpaceStateData;

            if (assignmentCommandUpdateRentableSpaceStateData != null)
            {
                // The object's ObjectID is stored under the ClientDeviceId column. Keys are the
                // enum member names, so renaming a member changes the column this value goes to.
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.ClientDeviceId.ToString(), assignmentCommandUpdateRentableSpaceStateData.ObjectID);
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.RentedSpaceState.ToString(), assignmentCommandUpdateRentableSpaceStateData.RentedSpaceState);
                // Dictionary.Add throws on a repeated key, so each column enum member may appear
                // only once in this block.
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.AutomationEnabled.ToString(), assignmentCommandUpdateRentableSpaceStateData.AutomationEnabled);
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.InitialEntryPending.ToString(), assignmentCommandUpdateRentableSpaceStateData.InitialEntryPending);
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.TurnDownSceneActivationPending.ToString(), assignmentCommandUpdateRentableSpaceStateData.TurnDownSceneActivationPending);
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.DoNotDisturbState.ToString(), assignmentCommandUpdateRentableSpaceStateData.DoNotDisturbState);
                data.Add(SQLiteDBInfo.AssignmentCommandUpdateRentableSpaceStateParameterColumns.MakeUpRoomState.ToString(), assignmentCommandUpdateRentableSpaceStateData.MakeUpRoomState);
            }

            return data;
        }
    }
}
