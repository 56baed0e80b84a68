/*
 * Maps a power interface assignment to the PowerInterfaceAssignment table and provides one shared
 * writer for it. Callers use Instance, whose double null check around a lock builds the writer
 * once. GetDataDictionary then turns a PowerInterfaceAssignmentData into a map keyed by
 * PowerInterfaceAssignmentTableColumns member names.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;


namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PowerInterfaceAssignmentSQLiteDataWriter : SQLiteDataWriterBase
    {
        public static PowerInterfaceAssignmentSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PowerInterfaceAssignmentSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Lock object used only while the shared instance is first created.
        /// </summary>
        private static readonly object objectLock = new object();
        private static PowerInterfaceAssignmentSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PowerInterfaceAssignment; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast leaves data null for any other record type, and the method then returns
            // an empty map instead of throwing.
            PowerInterfaceAssignmentData data = dataObject as PowerInterfaceAssignmentData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.ObjectID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.SortOrder.ToString(), data.SortOrder);
                // Name, NumberOfFixtures and LoadInterfaceModelInfoId are copied without
                // validation, so a fixture count of zero is written as given.
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.Name.ToString(), data.Name);
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.NumberOfFixtures.ToString(), data.NumberOfFixtures);
                dict.Add(SQLiteDBInfo.PowerInterfaceAssignmentTableColumns.LoadInterfaceModelInfoID.ToString(), data.LoadInterfaceModelInfoId);
            }
            return dict;
        }
    }
}
