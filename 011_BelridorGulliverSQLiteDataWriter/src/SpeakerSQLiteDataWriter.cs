/*
 * Writes speakers into TABLE_SPEAKER, mapping each SpeakerData to its identity columns plus
 * component numbers, its communications-master device and SpeakerSetting. The using directive
 * inside the namespace resolves DataProviderObjects against the enclosing Belridor.Gulliver
 * namespace, which is where SpeakerData and IDataObject come from.
 */
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    using DataProviderObjects;

    public class SpeakerSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static SpeakerSQLiteDataWriter instance;

        /// <summary>
        /// One instance per process, built on first access. The inner null check under objectLock
        /// stops a second construction when two threads arrive at once.
        /// </summary>
        public static SpeakerSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SpeakerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.Speaker;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> tableRow = new Dictionary<string, object>();

            // Non-speaker objects leave data null, and the method returns the empty dictionary,
            // which SQLiteDataWriterBase.Write discards.
            SpeakerData data = dataObject as SpeakerData;
            if (data != null)
            {
                tableRow.Add(SpeakerTableColumns.ObjectID.ToString(), data.ObjectID);
                tableRow.Add(SpeakerTableColumns.ParentID.ToString(), data.ParentID);
                tableRow.Add(SpeakerTableColumns.ParentType.ToString(), data.ParentType);
                tableRow.Add(SpeakerTableColumns.Etag.ToString(), data.Etag);
                tableRow.Add(SpeakerTableColumns.SortOrder.ToString(), data.SortOrder);
                tableRow.Add(SpeakerTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
                tableRow.Add(SpeakerTableColumns.CommMasterComponentNumber.ToString(), data.CommMasterComponentNumber);
                // The key comes from the column enum member CommMasterDeviceId, while the value is
                // read from the CommMasterDeviceID property.
                tableRow.Add(SpeakerTableColumns.CommMasterDeviceID.ToString(), data.CommMasterDeviceID);
                tableRow.Add(SpeakerTableColumns.SpeakerSetting.ToString(), data.SpeakerSetting);
            }

            return tableRow;
        }
    }
}
