/*
 * Maps a ConversionStageData object to ConversionStage column names and values, and returns an
 * empty dictionary when given anything else. Callers get the shared writer from Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ConversionStageSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ConversionStageSQLiteDataWriter instance;

        /// <summary>
        /// Created once, on first access. The second null check, inside the lock, stops a thread
        /// that was waiting on the lock from replacing the instance another thread has just built.
        /// </summary>
        public static ConversionStageSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ConversionStageSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ConversionStage;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Creating the dictionary before the cast does not change the result: an argument that
            // is not ConversionStageData still gets it back empty.
            Dictionary<string, object> conversionStageData = new Dictionary<string, object>();
            ConversionStageData data = dataObject as ConversionStageData;
            if (data != null)
            {
                // Nine entries, with keys taken from the enum member names. Command,
                // SequenceNumber and Argument are written as given, with no check of their values
                // or of how stages are ordered.
                conversionStageData.Add(ConversionStageTableColumns.ObjectID.ToString(), data.ObjectID);
                conversionStageData.Add(ConversionStageTableColumns.ParentID.ToString(), data.ParentID);
                conversionStageData.Add(ConversionStageTableColumns.ParentType.ToString(), data.ParentType);
                conversionStageData.Add(ConversionStageTableColumns.e_tag.ToString(), data.Etag);
                conversionStageData.Add(ConversionStageTableColumns.SortOrder.ToString(), data.SortOrder);
                conversionStageData.Add(ConversionStageTableColumns.Name.ToString(), data.Name);
                conversionStageData.Add(ConversionStageTableColumns.Command.ToString(), data.Command);
                conversionStageData.Add(ConversionStageTableColumns.SequenceNumber.ToString(), data.SequenceNumber);
                conversionStageData.Add(ConversionStageTableColumns.Argument.ToString(), data.Argument);
            }

            return conversionStageData;
        }
    }
}
