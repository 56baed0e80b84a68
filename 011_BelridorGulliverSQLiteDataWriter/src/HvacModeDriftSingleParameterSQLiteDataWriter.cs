/*
 * Turns a drift-parameter data object into a dictionary of column names and values for the
 * HVAC_MODE_DRIFT_SINGLE_PARAMETER table. One shared writer, created on first use, does this for
 * all callers. GetDataDictionary is protected, so it is only reached through the base class's own
 * members.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacModeDriftSingleParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HvacModeDriftSingleParameterSQLiteDataWriter instance;
        private static readonly object objectLock = new object();
        /// <summary>
        /// The outer null test skips the lock once the writer exists. The inner test stops a thread
        /// that also passed the outer test from building a second writer after the first thread
        /// released the lock.
        /// </summary>
        public static HvacModeDriftSingleParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacModeDriftSingleParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandHvacModeDriftSingleParameter; }
        }

        /// <summary>
        /// Each key is the enum member's name (ID becomes "ID") paired with the matching property
        /// value. An object that is null or not HvacModeDriftSingleParameterData gives an empty
        /// dictionary, not an exception.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HvacModeDriftSingleParameterData data = dataObject as HvacModeDriftSingleParameterData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.ID.ToString(), data.ObjectID);
                // Drift values go in as the object holds them; no unit conversion or range check
                // happens here.
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.POSITIVE_DRIFT_TENTHS_OF_DEGREE.ToString(), data.PositiveDriftTenthsOfDegF);
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.NEGATIVE_DRIFT_TENTHS_OF_DEGREE.ToString(), data.NegativeDriftTenthsOfDegF);
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.OperatingMode.ToString(), data.OperatingMode);
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.FanSpeed.ToString(), data.FanSpeed);
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.TARGET_SETPOINT_Q8_7.ToString(), data.TargetSetpointQ87DegF);
                dict.Add(SQLiteDBInfo.HvacModeDriftSingleParameterTableColumns.ScheduleState.ToString(), data.ScheduleState);
            }

            return dict;
        }

    }
}
