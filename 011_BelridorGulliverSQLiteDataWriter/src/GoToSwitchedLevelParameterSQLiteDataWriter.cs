/*
 * Turns a switched-level (on/off) parameter record into a row for the GoToSwitchedLevelParameter
 * table. Only one writer exists, created on the first read of Instance. SQLiteTable picks the
 * table, and GetDataDictionary supplies the object ID, on/off value and delay by column name to
 * SQLiteDataWriterBase.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToSwitchedLevelParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GoToSwitchedLevelParameterSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The constructor is private, so code outside the class must go through Instance.
        /// </summary>
        private GoToSwitchedLevelParameterSQLiteDataWriter() : base()
        { 
            
        }

        public static GoToSwitchedLevelParameterSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check serves the common case once the writer exists. The locked
                // recheck stops a second writer from being created when two threads arrive
                // together.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToSwitchedLevelParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToSwitchedLevelParameter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // If dataObject is null or not a GoToSwitchedLevelParameterData, the dictionary stays
            // empty.
            GoToSwitchedLevelParameterData data = dataObject as GoToSwitchedLevelParameterData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add (GoToSwitchedLevelParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                // OnOff is written as the record holds it, with no conversion here.
                dictionary.Add (GoToSwitchedLevelParameterTableColumns.OnOff.ToString(), data.OnOff);
                dictionary.Add (GoToSwitchedLevelParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return dictionary; 
        }
    }
}
