/*
 * Turns one AldAlgo data object into a record for the AldAlgo table, keyed by AldAlgoTableColumns
 * member names. Instance hands out the shared writer, SQLiteTable names the target table, and
 * GetDataDictionary fills the record. The record is left empty when the input is not AldAlgoData.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AldAlgoSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static AldAlgoSQLiteDataWriter? instance;
        public static AldAlgoSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: the unlocked test keeps the common path lock-free, and
                // the test inside the lock stops two racing threads from each building a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new AldAlgoSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteTables SQLiteTable => SQLiteTables.AldAlgo;

        /// <summary>
        /// The record is created before the cast, so null or mismatched input still returns an
        /// empty, non-null dictionary.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> record = new();
            AldAlgoData? aldAlgoData = dataObject as AldAlgoData;
            if (aldAlgoData != null)
            {
                // Keys come from enum ToString, so AldAlgoTableColumns.Gain becomes "Gain". Values
                // are boxed into object, and a null property value is kept as a null entry.
                record.Add(AldAlgoTableColumns.ObjectID.ToString(), aldAlgoData.ObjectID);
                record.Add(AldAlgoTableColumns.ParentID.ToString(), aldAlgoData.ParentID);
                record.Add(AldAlgoTableColumns.ParentType.ToString(), aldAlgoData.ParentType);
                record.Add(AldAlgoTableColumns.Etag.ToString(), aldAlgoData.Etag);
                record.Add(AldAlgoTableColumns.SortOrder.ToString(), aldAlgoData.SortOrder);
                record.Add(AldAlgoTableColumns.DeviceComponentNumber.ToString(), aldAlgoData.DeviceComponentNumber);
                record.Add(AldAlgoTableColumns.CommMasterComponentNumber.ToString(), aldAlgoData.CommMasterComponentNumber);
                record.Add(AldAlgoTableColumns.CommMasterDeviceID.ToString(), aldAlgoData.CommMasterDeviceID);
                record.Add(AldAlgoTableColumns.AldAlgoSetting.ToString(), aldAlgoData.AldAlgoSetting);
                record.Add(AldAlgoTableColumns.Gain.ToString(), aldAlgoData.Gain);
                record.Add(AldAlgoTableColumns.IntensityContrastForGui.ToString(), aldAlgoData.IntensityContrastForGui);
                record.Add(AldAlgoTableColumns.MinimumStatusIntensityWithDbm.ToString(), aldAlgoData.MinimumStatusIntensityWithDbm);
                record.Add(AldAlgoTableColumns.BacklightIntensityOffsetWithDbm.ToString(), aldAlgoData.BacklightIntensityOffsetWithDbm);
                
            }
            return record;
        }
    }
}
