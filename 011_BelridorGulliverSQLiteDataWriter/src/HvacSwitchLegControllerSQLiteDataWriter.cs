/*
 * Reuses the switch-leg controller row built by the parent writer for HVAC switch-leg controllers,
 * targets HVAC_SWITCH_LEG_CONTROLLER, and drops the power consumption column.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacSwitchLegControllerSQLiteDataWriter : SwitchLegControllerSQLiteDataWriter
    {
        private static HvacSwitchLegControllerSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The new modifier hides the parent's Instance, so which writer you get depends on the
        /// type you read it through. This class keeps its own instance field and lock.
        /// </summary>
        public static new HvacSwitchLegControllerSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacSwitchLegControllerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HvacSwitchLegController; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dict = base.GetDataDictionary(dataObject);

            HvacSwitchLegControllerData data = dataObject as HvacSwitchLegControllerData;
            // The removal runs only when the object really is HvacSwitchLegControllerData.
            // Dictionary.Remove returns false without throwing if the parent left that key out.
            if (data != null)
            {
                // No need to pass the power consumption values to DS.
                dict.Remove(SQLiteDBInfo.SwitchLegControllerTableColumns.POWER_CONSUMPTION.ToString());
            }

            return dict;
        }

    }
}
