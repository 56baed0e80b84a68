/*
 * Turns a shade-level-with-speed parameter record into a row for the
 * GoToShadeLevelWithSpeedParameter table. One lazily created writer, reached through Instance,
 * names that table in SQLiteTable. GetDataDictionary maps the record's object ID, level, speed and
 * delay to column keys for SQLiteDataWriterBase.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToShadeLevelWithSpeedParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GoToShadeLevelWithSpeedParameterSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The constructor is private, so Instance is the only way callers can get this writer.
        /// </summary>
        private GoToShadeLevelWithSpeedParameterSQLiteDataWriter() : base() 
        { 
            
        }

        public static GoToShadeLevelWithSpeedParameterSQLiteDataWriter Instance
        {
            get
            {
                // The writer is built at most once. The outer null check avoids the lock on later
                // calls, and the inner one settles a race between threads that both found it
                // missing.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToShadeLevelWithSpeedParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToShadeLevelWithSpeedParameter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // When the cast fails or the input is null, no columns are added and an empty
            // dictionary is returned.
            GoToShadeLevelWithSpeedParameterData data = dataObject as GoToShadeLevelWithSpeedParameterData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                // Each key is the enum member's name. For example, Level 50, Speed 2 and Delay 0
                // become "Level" → 50, "Speed" → 2 and "Delay" → 0. Every column is added once, so
                // Add never meets a duplicate key.
                dictionary.Add (GoToShadeLevelWithSpeedParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add (GoToShadeLevelWithSpeedParameterTableColumns.Level.ToString(), data.Level);
                dictionary.Add (GoToShadeLevelWithSpeedParameterTableColumns.Speed.ToString(), data.Speed);
                dictionary.Add (GoToShadeLevelWithSpeedParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return dictionary; 
        }
    }
}
