/*
 * Maps a SequenceGoToParameterData record to three columns, ObjectID, StepNum and Delay, for the
 * SequenceGoToParameter table. The writer is created lazily and shared by all callers.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;


namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SequenceGoToParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        /// <summary>
        /// Lock and cached writer used by Instance; instance stays null until the first read.
        /// </summary>
        private static readonly object objectLock = new object();
        private static SequenceGoToParameterSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// Returns the shared writer, creating it on first use. The null test is repeated inside
        /// the lock so that concurrent first callers end up with one instance.
        /// </summary>
        public static SequenceGoToParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SequenceGoToParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        public override SQLiteDBInfo.SQLiteTables SQLiteTable  => SQLiteDBInfo.SQLiteTables.AssignmentCommandSequenceGoToParameter;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// Any object that is not a SequenceGoToParameterData, including null, yields an empty map
        /// rather than an exception.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SequenceGoToParameterData sequenceGoToParameterData = dataObject as SequenceGoToParameterData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (sequenceGoToParameterData != null)
            {
                // Keys are the column enum names. This method passes each value through as the
                // property holds it, without conversion.
                valueDictionary.Add(SequenceGoToParameterTableColumns.ObjectID.ToString(), sequenceGoToParameterData.ObjectID);
                valueDictionary.Add(SequenceGoToParameterTableColumns.StepNum.ToString(), sequenceGoToParameterData.StepNum);
                valueDictionary.Add(SequenceGoToParameterTableColumns.Delay.ToString(), sequenceGoToParameterData.Delay);
                
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
