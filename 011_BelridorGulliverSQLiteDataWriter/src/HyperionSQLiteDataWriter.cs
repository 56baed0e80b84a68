/*
 * Turns one daylight shade-control settings object into a row, a dictionary from column name to
 * value, for the Hyperion table. One writer is built the first time Instance is read and is then
 * shared. GetDataDictionary builds the row and SQLiteTable names the table the row is for. A null
 * input, or an object of any other type, gives an empty row.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HyperionSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Guards the first creation of the shared writer; it is static, so every caller of
        /// Instance locks on the same object.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Holds the shared writer once it is built; it stays null until Instance is first read.
        /// </summary>
        private static HyperionSQLiteDataWriter instance;

        public static HyperionSQLiteDataWriter Instance
        {
            get
            {
                // Fast path: once the writer exists, reads return it without taking the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again inside the lock because two threads can both see null
                        // above; the second to enter finds the writer built and creates no other.
                        if (instance == null)
                        {
                            instance = new HyperionSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        #region Methods

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null, not an exception, for a null input or for any type other
            // than HyperionData.
            HyperionData hyperionData = dataObject as HyperionData;
            Dictionary<string, object> hyperionDB = new Dictionary<string, object>();
            // If the cast failed, nothing is added and the empty dictionary, with zero entries, is
            // returned rather than a partial row.
            if (hyperionData != null)
            {
                // Each key is the string form of a column identifier and each value is the
                // matching property as it stands. Dictionary.Add throws on a repeated key, so each
                // column appears once; Etag feeds ETag and BacnetId feeds BacnetID.
                hyperionDB.Add(HyperionTableColumns.ObjectID.ToString(), hyperionData.ObjectID);
                hyperionDB.Add(HyperionTableColumns.ParentID.ToString(), hyperionData.ParentID);
                hyperionDB.Add(HyperionTableColumns.ParentType.ToString(), hyperionData.ParentType);
                hyperionDB.Add(HyperionTableColumns.Etag.ToString(), hyperionData.Etag);
                hyperionDB.Add(HyperionTableColumns.SortOrder.ToString(), hyperionData.SortOrder);
                hyperionDB.Add(HyperionTableColumns.IntegrationID.ToString(), hyperionData.IntegrationID);
                hyperionDB.Add(HyperionTableColumns.BacnetID.ToString(), hyperionData.BacnetId);
                hyperionDB.Add(HyperionTableColumns.DefaultAreaParameters.ToString(), hyperionData.DefaultAreaParameters);
                hyperionDB.Add(HyperionTableColumns.DefaultWindowType.ToString(), hyperionData.DefaultWindowType);
                hyperionDB.Add(HyperionTableColumns.FudgeTime.ToString(), hyperionData.FudgeTime);
                hyperionDB.Add(HyperionTableColumns.FudgePosition.ToString(), hyperionData.FudgePosition);
                hyperionDB.Add(HyperionTableColumns.PartiallyCloudyLightLevel.ToString(), hyperionData.PartiallyCloudyLightLevel);
                hyperionDB.Add(HyperionTableColumns.MostlyCloudyLightLevel.ToString(), hyperionData.MostlyCloudyLightLevel);
                hyperionDB.Add(HyperionTableColumns.CompletelyCloudyLightLevel.ToString(), hyperionData.CompletelyCloudyLightLevel);
                hyperionDB.Add(HyperionTableColumns.PartiallyBrightLightLevel.ToString(), hyperionData.PartiallyBrightLightLevel);
                hyperionDB.Add(HyperionTableColumns.MostlyBrightLightLevel.ToString(), hyperionData.MostlyBrightLightLevel);
                hyperionDB.Add(HyperionTableColumns.CompletelyBrightLightLevel.ToString(), hyperionData.CompletelyBrightLightLevel);
                hyperionDB.Add(HyperionTableColumns.SensorGroupingMethod.ToString(), hyperionData.SensorGroupingMethod);
                hyperionDB.Add(HyperionTableColumns.OverrideModeDelayTimerSynchronizationToleranceSeconds.ToString(), hyperionData.OverrideModeDelayTimerSynchronizationToleranceSeconds);
                hyperionDB.Add(HyperionTableColumns.SensorGroupingAllowedPercentDifference.ToString(), hyperionData.SensorGroupingAllowedPercentDifference);
            }
            return hyperionDB;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Names the Hyperion table as the target of the rows built above.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.Hyperion;

        #endregion Properties
    }
}
