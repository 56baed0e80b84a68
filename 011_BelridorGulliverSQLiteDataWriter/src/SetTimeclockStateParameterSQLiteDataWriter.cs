/*
 * Maps a SetTimeclockStateParameterData record to ObjectID, Delay and State columns for the
 * SetTimeclockStateParameter table. It uses one writer created lazily and shared by all callers.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SetTimeclockStateParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        private static readonly object objectLock = new object();

        /// <summary>
        /// Cached writer; null until the first Instance read builds it under objectLock.
        /// </summary>
        private static SetTimeclockStateParameterSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// The outer check avoids locking after creation. The inner check under the lock keeps a
        /// second thread from building another writer.
        /// </summary>
        public static SetTimeclockStateParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SetTimeclockStateParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        /// <summary>
        /// The table is fixed for this writer whatever record is passed in.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandSetTimeclockStateParameter;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// Returns a new map on every call; it stays empty when the argument is null or not a
        /// SetTimeclockStateParameterData.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SetTimeclockStateParameterData setTimeclockStateParameterData = dataObject as SetTimeclockStateParameterData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (setTimeclockStateParameterData != null)
            {
                // Each key is the enum member name; values are added as the record holds them.
                valueDictionary.Add(SetTimeclockStateParameterTableColumns.ObjectID.ToString(), setTimeclockStateParameterData.ObjectID);
                valueDictionary.Add(SetTimeclockStateParameterTableColumns.Delay.ToString(), setTimeclockStateParameterData.Delay);
                valueDictionary.Add(SetTimeclockStateParameterTableColumns.State.ToString(), setTimeclockStateParameterData.State);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
