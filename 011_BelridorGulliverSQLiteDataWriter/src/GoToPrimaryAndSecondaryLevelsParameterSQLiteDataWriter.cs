/*
 * Turns a go-to-primary-and-secondary-levels parameter record into a column-value map for that
 * parameter table, with primary and secondary goal levels, a delay and four state columns. Unlike
 * the other writers here, it declares a private constructor, so the lazily created Instance is the
 * only way to obtain one from outside the class.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToPrimaryAndSecondaryLevelsParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GoToPrimaryAndSecondaryLevelsParameterSQLiteDataWriter instance;

        /// <summary>
        /// Being private, this constructor blocks new from other classes; Instance below is its
        /// only caller.
        /// </summary>
        private GoToPrimaryAndSecondaryLevelsParameterSQLiteDataWriter()
        {
        }

        public static GoToPrimaryAndSecondaryLevelsParameterSQLiteDataWriter Instance
        {
            get
            {
                // After creation this check skips the lock entirely; while instance is null,
                // threads queue on objectLock and the inner check lets only the first build the
                // writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToPrimaryAndSecondaryLevelsParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToPrimaryAndSecondaryLevelsParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A new map is made per call, so the same writer can serve many records without
            // carrying anything over.
            Dictionary<string, object> dictGoToLevelParamData = new ();
            // Null, or any record other than GoToPrimaryAndSecondaryLevelsParameterData, yields
            // the empty map.
            if (dataObject is GoToPrimaryAndSecondaryLevelsParameterData goToPrimaryAndSecondaryLevelsParameterData)
            {
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.ObjectID.ToString(), goToPrimaryAndSecondaryLevelsParameterData.ObjectID);
                // Primary and secondary goal levels are independent columns; for a matching record
                // the map ends up with eight entries, from OBJECT_ID through POWERLOSS_STATE.
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.GoalLevelPrimary.ToString(), goToPrimaryAndSecondaryLevelsParameterData.GoalLevelPrimary);
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.GoalLevelSecondary.ToString(), goToPrimaryAndSecondaryLevelsParameterData.GoalLevelSecondary);
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.Delay.ToString(), goToPrimaryAndSecondaryLevelsParameterData.Delay);
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.EmergencyState.ToString(), goToPrimaryAndSecondaryLevelsParameterData.EmergencyState);
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.RestoreState.ToString(), goToPrimaryAndSecondaryLevelsParameterData.RestoreState);
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.LockState.ToString(), goToPrimaryAndSecondaryLevelsParameterData.LockState);
                dictGoToLevelParamData.Add(GoToPrimaryAndSecondaryLevelsParameterTableColumns.PowerLossState.ToString(), goToPrimaryAndSecondaryLevelsParameterData.PowerLossState);
            }
            return dictGoToLevelParamData;
        }
        #endregion
    }
}
