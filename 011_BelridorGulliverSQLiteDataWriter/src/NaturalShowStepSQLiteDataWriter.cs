/*
 * Maps a show step record into a row for the NaturalShowStep table. The row holds the show the
 * step belongs to, its step number, its time scale, its CCT and intensity scales, the time-of-day
 * event type and the step time as text. Instance supplies one writer, created on first use under a
 * lock.
 */
using Belridor.Gulliver.DataProviderObjects;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalShowStepSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static NaturalShowStepSQLiteDataWriter instance;
        /// <summary>
        /// Double-checked locking: there is no lock once instance is set, and the repeated test
        /// inside the lock lets only one construction happen.
        /// </summary>
        public static NaturalShowStepSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new NaturalShowStepSQLiteDataWriter();
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalShowStep; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Anything that is not a NaturalShowStepData gives an empty dictionary.
            NaturalShowStepData naturalShowStepData = dataObject as NaturalShowStepData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (naturalShowStepData != null)
            {
                dictionary.Add(NaturalShowStepTableColumns.ObjectID.ToString(), naturalShowStepData.ObjectID);
                // The column is named ParentNaturalShowID, while the property read is
                // NaturalShowID.
                dictionary.Add(NaturalShowStepTableColumns.ParentNaturalShowID.ToString(), naturalShowStepData.NaturalShowID);
                dictionary.Add(NaturalShowStepTableColumns.StepNumber.ToString(), naturalShowStepData.StepNumber);
                dictionary.Add(NaturalShowStepTableColumns.StepTimeScale.ToString(), naturalShowStepData.StepTimeScale);
                dictionary.Add(NaturalShowStepTableColumns.CCTScale.ToString(), naturalShowStepData.CCTScale);
                dictionary.Add(NaturalShowStepTableColumns.IntensityScale.ToString(), naturalShowStepData.IntensityScale);
                dictionary.Add(NaturalShowStepTableColumns.TimeOfDayEventType.ToString(), naturalShowStepData.TimeOfDayEventType);
                // The step time goes in as the string held by StepTimeString; no parsing or format
                // check happens here.
                dictionary.Add(NaturalShowStepTableColumns.StepTimeString.ToString(), naturalShowStepData.StepTimeString);
            }

            return dictionary;
        }
    }
}
