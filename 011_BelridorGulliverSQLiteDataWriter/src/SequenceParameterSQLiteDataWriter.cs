/*
 * Turns a SequenceParameterData record into an ObjectID and Delay pair of columns for the
 * SequenceParameter table. It uses one lazily created writer shared by all callers.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SequenceParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        private static readonly object objectLock = new object();

        /// <summary>
        /// Shared writer, assigned once by Instance.
        /// </summary>
        private static SequenceParameterSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// The first read creates the writer under objectLock; later reads return the cached one
        /// without locking.
        /// </summary>
        public static SequenceParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SequenceParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        public override SQLiteDBInfo.SQLiteTables SQLiteTable  => SQLiteDBInfo.SQLiteTables.AssignmentCommandSequenceParameter;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// Returns an empty map when the argument is null or of another record type; otherwise the
        /// map has exactly two entries.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SequenceParameterData sequenceParameterData = dataObject as SequenceParameterData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (sequenceParameterData != null)
            {
                // Delay goes in as the record holds it; this writer applies no unit change or
                // range check.
                valueDictionary.Add(SequenceParameterTableColumns.ObjectID.ToString(), sequenceParameterData.ObjectID);
                valueDictionary.Add(SequenceParameterTableColumns.Delay.ToString(), sequenceParameterData.Delay);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
