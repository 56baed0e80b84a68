/*
 * Builds the column-value map for a go-to-flash parameter record bound for the flash parameter
 * table, using one writer created lazily behind Instance. The map carries the flash rate, the
 * upper and lower flash levels, a delay and four state values, keyed by column and taken straight
 * from the record.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToFlashParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GoToFlashParameterSQLiteDataWriter instance;

        public static GoToFlashParameterSQLiteDataWriter Instance
        {
            get
            {
                // Skipping the lock once the writer exists keeps later reads cheap; the repeated
                // check inside the lock keeps creation to a single object.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToFlashParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        /// <summary>
        /// Every map this writer returns belongs to the flash parameter table, whatever record is
        /// passed.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.GoToFlashParamTable;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGoToFlashParamData = new ();
            // Records of any other type, and null, leave the map empty.
            if (dataObject is GoToFlashParameterData goToFlashParameterData)
            {
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.OBJECT_ID.ToString(), goToFlashParameterData.ObjectID);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.FLASH_RATE.ToString(), goToFlashParameterData.FlashRate);
                // The upper and lower levels are stored independently; nothing here requires the
                // upper one to exceed the lower one.
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.UPPER_FLASH_LEVEL.ToString(), goToFlashParameterData.UpperFlashLevel);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.LOWER_FLASH_LEVEL.ToString(), goToFlashParameterData.LowerFlashLevel);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.DELAY.ToString(), goToFlashParameterData.Delay);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.EMERGENCY_STATE.ToString(), goToFlashParameterData.EmergencyState);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.RESTORE_STATE.ToString(), goToFlashParameterData.RestoreState);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.LOCK_STATE.ToString(), goToFlashParameterData.LockState);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.POWERLOSS_STATE.ToString(), goToFlashParameterData.PowerLossState);
            }
            return dictGoToFlashParamData;
        }
        #endregion
    }
}
