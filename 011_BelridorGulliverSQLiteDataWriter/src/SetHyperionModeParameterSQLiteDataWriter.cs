/*
 * Maps a SetHyperionModeParameterData record to ObjectID, HyperionMode and Delay columns for the
 * SetHyperionModeParameter table. Its constructor is private, so the lazily created Instance is
 * the only way code outside the class obtains this writer.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SetHyperionModeParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        private static readonly object objectLock = new object();

        private static SetHyperionModeParameterSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// Creates the writer on first read. The second null check inside the lock makes concurrent
        /// first readers all receive the same object.
        /// </summary>
        public static SetHyperionModeParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SetHyperionModeParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandSetHyperionModeParameter;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// Null or any other record type gives an empty map; a SetHyperionModeParameterData gives
        /// exactly three entries.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SetHyperionModeParameterData setHyperionModeParameterData = dataObject as SetHyperionModeParameterData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (setHyperionModeParameterData != null)
            {
                // Keys are SetHyperionModeParameterTableColumns member names as returned by
                // ToString, and values go in as the record holds them.
                valueDictionary.Add(SetHyperionModeParameterTableColumns.ObjectID.ToString(), setHyperionModeParameterData.ObjectID);
                valueDictionary.Add(SetHyperionModeParameterTableColumns.HyperionMode.ToString(), setHyperionModeParameterData.HyperionMode);
                valueDictionary.Add(SetHyperionModeParameterTableColumns.Delay.ToString(), setHyperionModeParameterData.Delay);
            }
            return valueDictionary;
        }
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Private and empty: it keeps outside code from constructing the writer and runs only the
        /// base constructor.
        /// </summary>
        private SetHyperionModeParameterSQLiteDataWriter()
        {

        }
        #endregion Private Methods
    }
}
