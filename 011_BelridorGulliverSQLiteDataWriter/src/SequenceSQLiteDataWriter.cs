/*
 * Maps a SequenceData record to the Sequence table's columns. These are identity and tree position
 * (ObjectID, ParentID, ParentType, SortOrder), the ETag, IntegrationID and name. They also include
 * the sequence's type, terminate preset, lifetime, loop count, termination condition and
 * auto-tracking flag. A single shared writer is created lazily by Instance.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SequenceSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members
        /// <summary>
        /// Guards the one-time construction in Instance.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Cached writer; null only before the first Instance read.
        /// </summary>
        private static SequenceSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// Double-checked creation: the unlocked test keeps later reads cheap. The locked test
        /// stops a second thread from replacing a writer the first has just built.
        /// </summary>
        public static SequenceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SequenceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.Sequence;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// Here the map is created before the cast, so a null or non-SequenceData argument still
        /// returns a new, empty map.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            SequenceData sequenceData = dataObject as SequenceData;
            if (sequenceData != null)
            {
                // Each Add uses the SequenceTableColumns member name as key. Adding a key twice
                // would throw, so column entries must stay unique.
                valueDictionary.Add(SequenceTableColumns.ObjectID.ToString(), sequenceData.ObjectID);
                valueDictionary.Add(SequenceTableColumns.ParentID.ToString(), sequenceData.ParentID);
                valueDictionary.Add(SequenceTableColumns.ParentType.ToString(), sequenceData.ParentType);
                // The column key is ETag as spelled in the enum, while the property is Etag.
                valueDictionary.Add(SequenceTableColumns.Etag.ToString(), sequenceData.Etag);
                valueDictionary.Add(SequenceTableColumns.SortOrder.ToString(), sequenceData.SortOrder);
                valueDictionary.Add(SequenceTableColumns.IntegrationID.ToString(), sequenceData.IntegrationID);
                valueDictionary.Add(SequenceTableColumns.Name.ToString(), sequenceData.Name);
               valueDictionary.Add(SequenceTableColumns.SequenceType.ToString(), sequenceData.SequenceType);
                valueDictionary.Add(SequenceTableColumns.SequenceTerminatePreset.ToString(), sequenceData.SequenceTerminatePreset);
                valueDictionary.Add(SequenceTableColumns.SequenceLifetime.ToString(), sequenceData.SequenceLifeTime);
                valueDictionary.Add(SequenceTableColumns.SequenceNumberOfLoops.ToString(), sequenceData.SequenceNumberOfLoops);
                valueDictionary.Add(SequenceTableColumns.SequenceTerminationCondition.ToString(), sequenceData.SequenceTerminationCondition);
                valueDictionary.Add(SequenceTableColumns.UseAutoTrackingForSequence.ToString(), sequenceData.UseAutoTrackingForSequence);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
