/*
 * Maps a show record into a row for the NaturalShow table. The row holds the show's name and sort
 * position, whether it is advanced and affects intensity, the four step IDs that bound its ramp-up
 * and ramp-down, and its show type. One writer is created lazily behind a lock and shared through
 * Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalShowSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static NaturalShowSQLiteDataWriter instance;
        /// <summary>
        /// Double-checked: the lock is taken only while instance is still null, and the second test
        /// inside it stops two racing threads from each building a writer.
        /// </summary>
        public static NaturalShowSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new NaturalShowSQLiteDataWriter();
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalShow; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            NaturalShowData naturalShowData = dataObject as NaturalShowData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (naturalShowData != null)
            {
                // This table's key column is ID rather than ObjectID, so the record's ObjectID
                // value is stored under the ID column name.
                dictionary.Add(NaturalShowTableColumns.ID.ToString(), naturalShowData.ObjectID);
                dictionary.Add(NaturalShowTableColumns.SortOrder.ToString(), naturalShowData.SortOrder);
                dictionary.Add(NaturalShowTableColumns.Name.ToString(), naturalShowData.Name);
                dictionary.Add(NaturalShowTableColumns.AdvancedShow.ToString(), naturalShowData.AdvancedShow);
                dictionary.Add(NaturalShowTableColumns.AffectsIntensity.ToString(), naturalShowData.AffectsIntensity);
                // The start and stop IDs for each ramp are stored as plain values, with no check
                // that they name steps of this show.
                dictionary.Add(NaturalShowTableColumns.RampUpStartStepID.ToString(), naturalShowData.RampUpStartStepID);
                dictionary.Add(NaturalShowTableColumns.RampUpStopStepID.ToString(), naturalShowData.RampUpStopStepID);
                dictionary.Add(NaturalShowTableColumns.RampDownStartStepID.ToString(), naturalShowData.RampDownStartStepID);
                dictionary.Add(NaturalShowTableColumns.RampDownStopStepID.ToString(), naturalShowData.RampDownStopStepID);
                dictionary.Add(NaturalShowTableColumns.NaturalShowType.ToString(), naturalShowData.NaturalShowType);
            }

            return dictionary;
        }
    }
}
