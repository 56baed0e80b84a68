/*
 * Produces the column-value map for a go-to-daylighting parameter record, to be written to the
 * daylighting parameter table, through one shared writer created on first use. Unlike the group
 * writers, it emits only the object ID and the parameter fields, with no parent, etag or
 * sort-order columns.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToDaylightingParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GoToDaylightingParameterSQLiteDataWriter instance;

        public static GoToDaylightingParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            // Reached at most once, by the first thread to take the lock while
                            // instance is still null.
                            instance = new GoToDaylightingParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToDaylightingParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGoToDaylightingParamData = new ();
            // A mismatched or null argument returns the empty map created above.
            if (dataObject is GoToDaylightingParameterData goToDaylightingParameterData)
            {
                // A matching record yields four entries: object ID, delay, spacer and daylighting
                // state, each taken as it is.
                dictGoToDaylightingParamData.Add(GoToDaylightingParameterTableColumns.ObjectID.ToString(), goToDaylightingParameterData.ObjectID);
                dictGoToDaylightingParamData.Add(GoToDaylightingParameterTableColumns.Delay.ToString(), goToDaylightingParameterData.Delay);
                dictGoToDaylightingParamData.Add(GoToDaylightingParameterTableColumns.Spacer.ToString(), goToDaylightingParameterData.Spacer);
                dictGoToDaylightingParamData.Add(GoToDaylightingParameterTableColumns.DaylightingState.ToString(), goToDaylightingParameterData.DaylightingState);
            }

            return dictGoToDaylightingParamData;
        }
        #endregion
    }
}
