/*
 * Turns an HVAC go-to-system-mode parameter record into a row for the HvacGoToSystemModeParameter
 * table. The private constructor forces callers through Instance, which builds one writer on first
 * use. SQLiteTable names the table, and GetDataDictionary maps the mode, heat and cool set points,
 * green offset and emergency, restore, lock and power-loss states to column keys for
 * SQLiteDataWriterBase.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacGoToSystemModeParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HvacGoToSystemModeParameterSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// The constructor is private, so Instance is the only source of this writer.
        /// </summary>
        private HvacGoToSystemModeParameterSQLiteDataWriter() : base()
        {
        }

        public static HvacGoToSystemModeParameterSQLiteDataWriter Instance
        {
            get
            {
                // The lock is taken only before the writer exists. The second null check keeps a
                // racing thread from building another one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacGoToSystemModeParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandHvacGoToSystemModeParameter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // If the input is null or of another type, the method returns an empty dictionary.
            HvacGoToSystemModeParameterData data = dataObject as HvacGoToSystemModeParameterData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.SystemMode.ToString(), data.SystemMode);
                // The set points and green offset are copied as the record holds them. Nothing
                // here checks that the heat set point is below the cool set point, or any units.
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.HeatSetPoint.ToString(), data.HeatSetPoint);
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.CoolSetPoint.ToString(), data.CoolSetPoint);
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.GreenOffset.ToString(), data.GreenOffset);
                // The four state values go into their own columns in a fixed order, each keyed by
                // its enum member name, such as "LockState".
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.EmergencyState.ToString(), data.EmergencyState);
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.RestoreState.ToString(), data.RestoreState);
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.LockState.ToString(), data.LockState);
                dictionary.Add(HvacGoToSystemModeParameterTableColumns.PowerLossState.ToString(), data.PowerLossState);
            }
            return dictionary; 
        }
    }
}
