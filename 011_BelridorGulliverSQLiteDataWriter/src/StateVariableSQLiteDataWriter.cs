/*
 * Writes state variables into TABLE_STATE_VARIABLE. Each StateVariableData becomes a row with the
 * common identity columns plus IntegrationID, Name, Type, BacNetID, DefaultStateID and
 * VariableContext. SQLiteDataWriterBase.Write gathers these rows per system and passes them to the
 * shared insert-or-replace writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class StateVariableSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static StateVariableSQLiteDataWriter instance;

        /// <summary>
        /// Lazily builds the single writer. Checking for null again inside the lock stops a thread
        /// that waited on objectLock from replacing the instance another thread has just made.
        /// </summary>
        public static StateVariableSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new StateVariableSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.StateVariable;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Objects that are not StateVariableData give an empty row, which is dropped before
            // writing.
            StateVariableData data = dataObject as StateVariableData;
            Dictionary<string, object> tableRow = new Dictionary<string, object>();

            if (data != null)
            {
                // Each key must appear once because Dictionary.Add throws on a duplicate, and the
                // first row's keys become the statement's column list.
                tableRow.Add(StateVariableTableColumns.ObjectID.ToString(), data.ObjectID);
                tableRow.Add(StateVariableTableColumns.ParentID.ToString(), data.ParentID);
                tableRow.Add(StateVariableTableColumns.ParentType.ToString(), data.ParentType);
                tableRow.Add(StateVariableTableColumns.Etag.ToString(), data.Etag);
                tableRow.Add(StateVariableTableColumns.SortOrder.ToString(), data.SortOrder);
                tableRow.Add(StateVariableTableColumns.IntegrationID.ToString(), data.IntegrationID);
                tableRow.Add(StateVariableTableColumns.Name.ToString(), data.Name);
                tableRow.Add(StateVariableTableColumns.Type.ToString(), data.Type);
                tableRow.Add(StateVariableTableColumns.BacNetID.ToString(), data.BacNetID);
                tableRow.Add(StateVariableTableColumns.DefaultStateID.ToString(), data.DefaultStateID);
                tableRow.Add(StateVariableTableColumns.VariableContext.ToString(), data.VariableContext);
            }
            return tableRow;
        }
    }
}
