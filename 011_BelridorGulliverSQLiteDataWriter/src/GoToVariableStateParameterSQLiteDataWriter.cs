/*
 * Turns a go-to-variable-state parameter record into a row for the GoToVariableStateParameter
 * table. Instance creates one shared writer on first use, SQLiteTable names the table, and
 * GetDataDictionary hands SQLiteDataWriterBase the object ID, state ID and delay keyed by column
 * name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToVariableStateParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GoToVariableStateParameterSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        public static GoToVariableStateParameterSQLiteDataWriter Instance
        {
            get
            {
                // The null test outside the lock avoids locking on every read. The test inside it
                // keeps concurrent first callers from each creating a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToVariableStateParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToStateVariableStateParameter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as-cast turns a wrong-typed or null input into an empty dictionary instead of an
            // exception.
            GoToVariableStateParameterData data = dataObject as GoToVariableStateParameterData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                // The keys are enum member names such as "StateID", and each is added once, so Add
                // cannot throw on a duplicate.
                dictionary.Add (GoToVariableStateParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add (GoToVariableStateParameterTableColumns.StateID.ToString(), data.StateID);
                dictionary.Add (GoToVariableStateParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return dictionary; 
        }
        /// <summary>
        /// This constructor is public, so writers other than the shared Instance can be created.
        /// </summary>
        public GoToVariableStateParameterSQLiteDataWriter()
        {
        }

    }
}
