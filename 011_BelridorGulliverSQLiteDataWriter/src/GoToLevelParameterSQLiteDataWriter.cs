/*
 * Maps a go-to-level parameter record onto the level parameter table's columns: object ID, level,
 * fade, delay and the emergency, restore, lock and power-loss states. A single writer is created
 * on first access to Instance and reused for every record.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToLevelParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        /// <summary>
        /// Null until Instance is first read; afterwards it always holds the same writer.
        /// </summary>
        private static GoToLevelParameterSQLiteDataWriter instance;

        public static GoToLevelParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Holding objectLock while checking and assigning means concurrent first reads
                    // still produce one writer.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToLevelParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToLevelParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGoToLevelParamData = new ();
            // A failed type test, including a null argument, returns an empty map instead of
            // throwing.
            if (dataObject is GoToLevelParameterData goToLevelParameterData)
            {
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.ObjectID.ToString(), goToLevelParameterData.ObjectID);
                // Level, fade and delay are copied without scaling or range checks, so each stored
                // value equals the property value.
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.Level.ToString(), goToLevelParameterData.Level);
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.Fade.ToString(), goToLevelParameterData.Fade);
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.Delay.ToString(), goToLevelParameterData.Delay);
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.EmergencyState.ToString(), goToLevelParameterData.EmergencyState);
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.RestoreState.ToString(), goToLevelParameterData.RestoreState);
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.LockState.ToString(), goToLevelParameterData.LockState);
                // The four state columns come in the same order as in the flash and lift-and-tilt
                // writers.
                dictGoToLevelParamData.Add(GoToLevelParamTableColumns.PowerLossState.ToString(), goToLevelParameterData.PowerLossState);
            }
            return dictGoToLevelParamData;
        }
        #endregion
    }
}
