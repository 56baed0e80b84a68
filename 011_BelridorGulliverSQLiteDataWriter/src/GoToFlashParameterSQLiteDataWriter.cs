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
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToFlashParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGoToFlashParamData = new ();
            // Records of any other type, and null, leave the map empty.
            if (dataObject is GoToFlashParameterData goToFlashParameterData)
            {
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.ObjectID.ToString(), goToFlashParameterData.ObjectID);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.FlashRate.ToString(), goToFlashParameterData.FlashRate);
                // The upper and lower levels are stored independently; nothing here requires the
                // upper one to exceed the lower one.
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.UpperFlashLevel.ToString(), goToFlashParameterData.UpperFlashLevel);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.LowerFlashLevel.ToString(), goToFlashParameterData.LowerFlashLevel);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.Delay.ToString(), goToFlashParameterData.Delay);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.EmergencyState.ToString(), goToFlashParameterData.EmergencyState);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.RestoreState.ToString(), goToFlashParameterData.RestoreState);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.LockState.ToString(), goToFlashParameterData.LockState);
                dictGoToFlashParamData.Add(GoToFlashParamTableColumns.PowerLossState.ToString(), goToFlashParameterData.PowerLossState);
            }
            return dictGoToFlashParamData;
        }
        #endregion
    }
}
