/*
 * Builds the ReceptacleControlStationDevice dictionary by extending the general control station
 * device writer. It takes the base class's dictionary, drops the system configuration column and
 * adds the associated fixture assignment id. Because it derives from
 * ControlStationDeviceSQLiteDataWriter, any column that writer produces is carried over here
 * automatically.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ReceptacleControlStationDeviceSQLiteDataWriter : ControlStationDeviceSQLiteDataWriter
    {
        /// <summary>
        /// private members
        /// </summary>
        private static ReceptacleControlStationDeviceSQLiteDataWriter instance;

        /// <summary>
        /// Public methods
        /// </summary>
        public static new ReceptacleControlStationDeviceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // This class declares no objectLock, so this locks the field inherited from
                    // ControlStationDeviceSQLiteDataWriter.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ReceptacleControlStationDeviceSQLiteDataWriter();
                        }
                    }
                }
                // Instance is declared with new and hides the inherited one, so this returns the
                // receptacle writer rather than the base writer.
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.ReceptacleCsd; }
        }

        /// <summary>
        /// Get a dictionary of DB columns and its corresponding values. This dictionary is used to construct an SQL query.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            ReceptacleControlStationDeviceData receptacleControlStationDeviceData = dataObject as ReceptacleControlStationDeviceData;
            // The base dictionary is built from the same dataObject before the cast result is
            // checked. A non-receptacle object therefore still gets the base columns, minus system
            // configuration.
            Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

            //If the base gives the system configuration column, remove it from the dictionary as the column is no longer applicable for Receptacle.
            dataDictionary.Remove(SQLiteDBInfo.ControlStationDeviceTableColumns.SYSTEMCONFIGURATION.ToString());

            if (receptacleControlStationDeviceData != null)
            {
                // Add throws on an existing key, so the base dictionary must not already contain
                // this column for the write to succeed.
                dataDictionary.Add(SQLiteDBInfo.ReceptacleCsdTableColumns.AssociatedFixtureAssignmentID.ToString(), 
                                                                        receptacleControlStationDeviceData.AssociatedFixtureAssignmentID);
            }
            return dataDictionary;
        }
    }
}
