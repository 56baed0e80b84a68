/*
 * Builds the column-value map for a go-to-lock-state parameter record in the lock state parameter
 * table, via one lazily created writer. The map holds object ID, lock state, a go-to-level value,
 * level, fade and delay, each taken from the property of the same name.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToLockStateParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        /// <summary>
        /// Set once by Instance and never reassigned, so every caller shares one writer.
        /// </summary>
        private static GoToLockStateParameterSQLiteDataWriter instance;

        public static GoToLockStateParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // The lock serialises only the first creation; the second null check inside it
                    // prevents a duplicate writer.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToLockStateParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToLockStateParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGoToLockStateParamData = new ();
            // A null or mismatched argument leaves the map empty.
            if (dataObject is GoToLockStateParameterData goToLockStateParameterData)
            {
                dictGoToLockStateParamData.Add(GoToLockStateParamTableColumns.ObjectID.ToString(), goToLockStateParameterData.ObjectID);
                dictGoToLockStateParamData.Add(GoToLockStateParamTableColumns.LockState.ToString(), goToLockStateParameterData.LockState);
                // GoToLevel and Level are stored as two separate columns, each copied without
                // reference to the other or to LockState.
                dictGoToLockStateParamData.Add(GoToLockStateParamTableColumns.GoToLevel.ToString(), goToLockStateParameterData.GoToLevel);
                dictGoToLockStateParamData.Add(GoToLockStateParamTableColumns.Level.ToString(), goToLockStateParameterData.Level);
                dictGoToLockStateParamData.Add(GoToLockStateParamTableColumns.Fade.ToString(), goToLockStateParameterData.Fade);
                dictGoToLockStateParamData.Add(GoToLockStateParamTableColumns.Delay.ToString(), goToLockStateParameterData.Delay);
            }
            return dictGoToLockStateParamData;
        }
        #endregion
    }
}
