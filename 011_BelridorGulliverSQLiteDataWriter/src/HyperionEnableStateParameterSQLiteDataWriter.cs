/*
 * Saves enable-state parameter objects to the HYPERION_ENABLE_STATE_PARAMETER table as three
 * columns: the object ID, the state and a delay. Unlike most writers here, the row has no
 * parent-link, etag or sort-order columns.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HyperionEnableStateParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static HyperionEnableStateParameterSQLiteDataWriter instance;
        private static readonly object objectLock = new object();
        /// <summary>
        /// The private constructor makes Instance the only way to get this writer from outside the
        /// class.
        /// </summary>
        private HyperionEnableStateParameterSQLiteDataWriter()
        { }

        /// <summary>
        /// Null is checked before and after taking the lock, so concurrent first calls still
        /// produce exactly one writer.
        /// </summary>
        public static HyperionEnableStateParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HyperionEnableStateParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandHyperionEnableStateParameter; }
        }

        /// <summary>
        /// State and Delay are written unconverted. An object that is null or not
        /// HyperionEnableStateParameterData yields an empty dictionary rather than a failure.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HyperionEnableStateParameterData data = dataObject as HyperionEnableStateParameterData;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HyperionEnableStateParameterTableColumns.ID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.HyperionEnableStateParameterTableColumns.State.ToString(), data.State);
                dict.Add(SQLiteDBInfo.HyperionEnableStateParameterTableColumns.Delay.ToString(), data.Delay);
            }

            return dict;
        }

    }
}
