/*
 * Maps a natural-light-optimizer enabled-state command object to the two-column row of the
 * Assignment_Command_SetNaturalLightOptimizerEnabledState table. One shared writer is obtained
 * through Instance. The table name and the column map it builds are the two members it supplies to
 * SQLiteDataWriterBase.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AssignmentCommandSetNaturalLightOptimizerEnabledStateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static AssignmentCommandSetNaturalLightOptimizerEnabledStateSQLiteDataWriter instance = null;
        /// <summary>
        /// Private, so Instance is the only way to obtain a writer of this type.
        /// </summary>
        private AssignmentCommandSetNaturalLightOptimizerEnabledStateSQLiteDataWriter()
        {
        }

        public static AssignmentCommandSetNaturalLightOptimizerEnabledStateSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check skips locking once the writer exists. The second check inside
                // the lock stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new AssignmentCommandSetNaturalLightOptimizerEnabledStateSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandSetNaturalLightOptimizerEnabledStateParameter;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // A null input or an object of another type gives null here, and an empty map is
            // returned.
            var assignmentCommandSetNaturalLightOptimizerEnabledStateData = dataObject as AssignmentCommandSetNaturalLightOptimizerEnabledStateData;

            if (assignmentCommandSetNaturalLightOptimizerEnabledStateData != null)
            {
                data.Add(SQLiteDBInfo.AssignmentCommandSetNaturalLightOptimizerEnabledStateTableColumns.ClientDeviceId.ToString(), assignmentCommandSetNaturalLightOptimizerEnabledStateData.ObjectID);
                data.Add(SQLiteDBInfo.AssignmentCommandSetNaturalLightOptimizerEnabledStateTableColumns.EnabledState.ToString(), assignmentCommandSetNaturalLightOptimizerEnabledStateData.EnabledState);
            }

            return data;
        }
    }
}
