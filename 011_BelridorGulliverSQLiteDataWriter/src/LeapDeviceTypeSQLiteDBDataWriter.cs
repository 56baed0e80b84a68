/*
 * Writes LEAP device type id and value pairs to the LEAP_DEVICE_TYPE table through one shared
 * writer. GetDataDictionary supplies the values and GetCommandText the statement text. The
 * statement is an insert or ignore, so SQLite skips a row that would break a primary key or unique
 * constraint instead of failing.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class LeapDeviceTypeSQLiteDBDataWriter : SQLiteDBDataWriterBase
    {
        private static LeapDeviceTypeSQLiteDBDataWriter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static LeapDeviceTypeSQLiteDBDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // objectLock is not declared here, so it is inherited from
                    // SQLiteDBDataWriterBase. Since it is used in a static getter it is static,
                    // and the model info writer locks on the same object.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new LeapDeviceTypeSQLiteDBDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.LeapDeviceType;
            }
        }

        /// <summary>
        /// Gets the data dictionary.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns></returns>
        override protected Dictionary<string, object> GetDataDictionary(DBDataBase dataObject)
        {
            // as gives null for other types, and then only the empty dictionary is returned.
            LeapDeviceTypeDBData objData = dataObject as LeapDeviceTypeDBData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (objData != null)
            {
                dataDictionary.Add(SQLiteDBInfo.LeapDeviceTypeTableColumns.LeapDeviceTypeID.ToString(), objData.LeapDeviceTypeID);
                dataDictionary.Add(SQLiteDBInfo.LeapDeviceTypeTableColumns.LeapDeviceTypeValue.ToString(), objData.LeapDeviceTypeValue);
            }
            return dataDictionary;
        }

        /// <summary>
        /// Gets the command text.
        /// </summary>
        /// <param name="columnNames">The column names.</param>
        /// <returns></returns>
        override internal string GetCommandText(IEnumerable<string> columnNames)
        {
            string commandText = string.Empty;

            if (columnNames != null)
            {
                // Builds one ? per column. For two columns, Insert adds "? " twice to give "? ? ",
                // Trim gives "? ?", and splitting on the space and joining with commas below gives
                // "?,?".
                string values = new StringBuilder().Insert(0, "? ", columnNames.Count()).ToString().Trim();
                // Given the two device type column names, this yields Insert or ignore Into
                // LEAP_DEVICE_TYPE (LEAP_DEVICE_TYPE_ID,LEAP_DEVICE_TYPE_VALUE) Values (?,?). The
                // placeholders are positional, so values must be bound in the same order as
                // columnNames. A null columnNames returns the empty string.
                commandText = string.Format("Insert or ignore Into {0} ({1}) Values ({2})", this.SQLiteTable.ToString(), string.Join(",", columnNames), string.Join(",", values.Split(' ')));
            }
            return commandText;
        }
    }
}
