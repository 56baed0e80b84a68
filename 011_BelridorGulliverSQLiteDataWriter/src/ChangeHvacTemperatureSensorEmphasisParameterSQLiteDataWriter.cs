/*
 * Stores the sensor-emphasis parameter of an HVAC temperature change as a row in the
 * ChangeHvacTemperatureSensorEmphasisParameter table, using just three columns: ObjectID, SensorID
 * and SensorEmphasis. The writer is a lazily created singleton reached through Instance.
 * GetDataDictionary returns an empty dictionary unless it is given a
 * ChangeHvacTemperatureSensorEmphasisParameterData.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ChangeHvacTemperatureSensorEmphasisParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new();
        private static ChangeHvacTemperatureSensorEmphasisParameterSQLiteDataWriter instance;
        public static ChangeHvacTemperatureSensorEmphasisParameterSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked: the outer test skips the lock after the first call, and the
                // inner one makes sure only one writer is ever assigned.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ChangeHvacTemperatureSensorEmphasisParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.AssignmentCommandChangeHvacTemperatureSensorEmphasisParameter; }
        }
		
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            ChangeHvacTemperatureSensorEmphasisParameterData changeHvacTemperatureSensorEmphasisParameterData = dataObject as ChangeHvacTemperatureSensorEmphasisParameterData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (changeHvacTemperatureSensorEmphasisParameterData != null)
            {
                // Unlike the button and schedule writers, this one writes no ParentID, ParentType,
                // Etag or SortOrder, so the row holds only these three values.
                dataDictionary.Add(ChangeHvacTemperatureSensorEmphasisParameterTableColumns.ObjectID.ToString(), changeHvacTemperatureSensorEmphasisParameterData.ObjectID);
                dataDictionary.Add(ChangeHvacTemperatureSensorEmphasisParameterTableColumns.SensorID.ToString(), changeHvacTemperatureSensorEmphasisParameterData.SensorID);
                dataDictionary.Add(ChangeHvacTemperatureSensorEmphasisParameterTableColumns.SensorEmphasis.ToString(), changeHvacTemperatureSensorEmphasisParameterData.SensorEmphasis);
            }
            return dataDictionary;
        }
    }
}
