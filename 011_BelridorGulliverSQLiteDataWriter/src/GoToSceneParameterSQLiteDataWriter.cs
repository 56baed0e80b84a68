/*
 * Turns a go-to-scene parameter record into one row for the GoToSceneParameter table of the
 * project's SQLite database. A single writer is created on the first read of Instance and shared
 * after that. SQLiteTable names the target table, and GetDataDictionary supplies the column-name
 * to value pairs through the hooks of SQLiteDataWriterBase.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToSceneParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GoToSceneParameterSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        public static GoToSceneParameterSQLiteDataWriter Instance
        {
            get
            {
                // The first check skips the lock once the writer exists. The second check, inside
                // the lock, stops two threads that both saw null from each building a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToSceneParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToSceneParameter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null record or one of another type leaves data null, so the method returns an
            // empty dictionary instead of throwing.
            GoToSceneParameterData data = dataObject as GoToSceneParameterData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add(GoToSceneParamTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(GoToSceneParamTableColumns.SceneNumber.ToString(), data.SceneNumber);
                dictionary.Add(GoToSceneParamTableColumns.Delay.ToString(), data.Delay);
            }

            return dictionary; 
        }

        /// <summary>
        /// This constructor is public, so other writers can be built alongside the shared Instance.
        /// </summary>
        public GoToSceneParameterSQLiteDataWriter() : base()
        {
        }
    }
}
