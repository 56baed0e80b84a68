/*
 * Maps model info records (an id, a model number and a LEAP device type id) to column values for
 * the MODEL_INFO table through a single shared writer. Unlike the device type writer, it does not
 * override GetCommandText, so its statement text comes from the base class.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ModelInfoSQLiteDBDataWriter : SQLiteDBDataWriterBase
    {
        private static ModelInfoSQLiteDBDataWriter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static ModelInfoSQLiteDBDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Locks on the static objectLock inherited from SQLiteDBDataWriterBase, the
                    // same object the device type writer uses, so the first creations of the two
                    // writers never run at the same time.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ModelInfoSQLiteDBDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets the SQLitetable.
        /// </summary>
        /// <value>
        /// The SQLitetable.
        /// </value>
        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.ModelInfo;
            }
        }

        /// <summary>
        /// Gets the data dictionary.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns></returns>
        override protected Dictionary<string, object> GetDataDictionary(DBDataBase dataObject)
        {
            // A non-model or null object yields null here and an empty dictionary below.
            ModelInfoDBData objData = dataObject as ModelInfoDBData;
            Dictionary<string, object> returnValue = new Dictionary<string, object>();

            if (objData != null)
            {
                returnValue.Add(SQLiteDBInfo.ModelInfoTableColumns.ModelInfoID.ToString(), objData.ModelInfoID);
                returnValue.Add(SQLiteDBInfo.ModelInfoTableColumns.ModelNumber.ToString(), objData.ModelNumber);
                // The value comes from the record's LeapDeviceTypeID, the same property name the
                // device type writer stores under a column with this name.
                returnValue.Add(SQLiteDBInfo.ModelInfoTableColumns.LeapDeviceTypeID.ToString(), objData.LeapDeviceTypeID);
            }

            return returnValue;
        }
    }
}
