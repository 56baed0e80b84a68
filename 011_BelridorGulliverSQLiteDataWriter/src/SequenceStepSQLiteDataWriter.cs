/*
 * Maps a SequenceStepData record to the SequenceStep table. It writes the identity, parent, ETag
 * and ordering columns, then the step's name, number and preset. It also writes the time to the
 * next step, the next action, the LED state and the associated programming model ID. The writer is
 * a lazily created singleton reached through Instance.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SequenceStepSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members
        /// <summary>
        /// Lock object for the first construction in Instance.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Single cached writer; remains null until Instance is first read.
        /// </summary>
        private static SequenceStepSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// Takes the lock only while the writer is still null. It checks again inside the lock so
        /// concurrent first readers share one writer.
        /// </summary>
        public static SequenceStepSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SequenceStepSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.SequenceStep;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// A null or non-SequenceStepData argument fails the cast check and returns the empty map
        /// created first.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            SequenceStepData sequenceStepData = dataObject as SequenceStepData;
            if (sequenceStepData != null)
            {
                // Keys come from SequenceStepTableColumns.ToString(), so they equal the enum
                // member names; a duplicate key would make Add throw ArgumentException.
                valueDictionary.Add(SequenceStepTableColumns.ObjectID.ToString(), sequenceStepData.ObjectID);
                valueDictionary.Add(SequenceStepTableColumns.ParentID.ToString(), sequenceStepData.ParentID);
                valueDictionary.Add(SequenceStepTableColumns.ParentType.ToString(), sequenceStepData.ParentType);
                valueDictionary.Add(SequenceStepTableColumns.Etag.ToString(), sequenceStepData.Etag);
                valueDictionary.Add(SequenceStepTableColumns.SortOrder.ToString(), sequenceStepData.SortOrder);
                valueDictionary.Add(SequenceStepTableColumns.Name.ToString(), sequenceStepData.Name);
                // SortOrder and StepNumber are stored as two separate columns, each taken from its
                // own property.
                valueDictionary.Add(SequenceStepTableColumns.StepNumber.ToString(), sequenceStepData.StepNumber);
                valueDictionary.Add(SequenceStepTableColumns.StepPreset.ToString(), sequenceStepData.StepPreset);
                valueDictionary.Add(SequenceStepTableColumns.NextStepTime.ToString(), sequenceStepData.NextStepTime);
                valueDictionary.Add(SequenceStepTableColumns.NextStepAction.ToString(), sequenceStepData.NextStepAction);
                valueDictionary.Add(SequenceStepTableColumns.LedState.ToString(), sequenceStepData.LedState);
                valueDictionary.Add(SequenceStepTableColumns.AssociatedProgrammingModelID.ToString(), sequenceStepData.AssociatedProgrammingModelID);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
