/*
 * Produces the column-value map for a go-to-lift-and-tilt parameter record, for the lift-and-tilt
 * parameter table, with one lazily created writer shared by all callers. Lift and tilt goal levels
 * are written as two separate columns, followed by a delay and the emergency, restore, lock and
 * power-loss states.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToLiftAndTiltParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GoToLiftAndTiltParameterSQLiteDataWriter instance;

        public static GoToLiftAndTiltParameterSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check covers every call after the first; only calls racing at
                // startup reach the lock, and the inner check lets just one of them construct the
                // writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToLiftAndTiltParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToLiftAndTiltParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A fresh map per call means callers never share or see one another's results.
            Dictionary<string, object> dictGoToLiftAndTiltParamData = new();

            // If the argument is null or of another type, the map stays empty and is returned as
            // it is.
            if (dataObject is GoToLiftAndTiltParameterData goToLiftAndTiltParameterData)
            {
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.ObjectID.ToString(), goToLiftAndTiltParameterData.ObjectID);
                // Each goal level is stored exactly as set on the record; this writer does not
                // relate lift to tilt.
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.GoalLevelLift.ToString(), goToLiftAndTiltParameterData.GoalLevelLift);
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.GoalLevelTilt.ToString(), goToLiftAndTiltParameterData.GoalLevelTilt);
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.Delay.ToString(), goToLiftAndTiltParameterData.Delay);
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.EmergencyState.ToString(), goToLiftAndTiltParameterData.EmergencyState);
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.RestoreState.ToString(), goToLiftAndTiltParameterData.RestoreState);
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.LockState.ToString(), goToLiftAndTiltParameterData.LockState);
                dictGoToLiftAndTiltParamData.Add(GoToLiftAndTiltParamTableColumns.PowerLossState.ToString(), goToLiftAndTiltParameterData.PowerLossState);
            }

            return dictGoToLiftAndTiltParamData;
        }
        #endregion
    }
}
