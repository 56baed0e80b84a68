/*
 * Builds the column map for one fan speed configuration row. It copies identity, parent,
 * component, communication master and the four speed settings from a FanSpeedConfigurationData.
 * The keys are the fan speed configuration table's column names. Anything else, or null, produces
 * an empty map.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.SQLiteDataWriters.DataWriter;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Unlike the other writers here, this class declares no lock or instance field; it passes its
    /// own type to the generic base and adds only the table choice and the column mapping.
    /// </summary>
    public class FanSpeedConfigurationSQLiteDataWriter : SQLiteDataWriterBaseWithInstance<FanSpeedConfigurationSQLiteDataWriter>
    {
        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.FanConfiguration; }
        }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> colData = new Dictionary<string, object>();

            // A null argument or a different data type leaves this null, so nothing is added and
            // the returned map is empty.
            FanSpeedConfigurationData fanSpeedConfigurationData = dataObject as FanSpeedConfigurationData;
            if (fanSpeedConfigurationData != null)
            {
                colData.Add(FanSpeedConfigurationTableColumns.ObjectID.ToString(), fanSpeedConfigurationData.ObjectID);
                // The key comes from the enum member Xid while the value comes from the property
                // XId; only the enum spelling reaches the map.
                colData.Add(FanSpeedConfigurationTableColumns.Xid.ToString(), fanSpeedConfigurationData.XId);
                colData.Add(FanSpeedConfigurationTableColumns.ParentID.ToString(), fanSpeedConfigurationData.ParentID);
                colData.Add(FanSpeedConfigurationTableColumns.ParentType.ToString(), fanSpeedConfigurationData.ParentType);
                colData.Add(FanSpeedConfigurationTableColumns.ComponentType.ToString(), fanSpeedConfigurationData.ComponentNumber);
                colData.Add(FanSpeedConfigurationTableColumns.ComponentNumber.ToString(), fanSpeedConfigurationData.ComponentNumber);
                colData.Add(FanSpeedConfigurationTableColumns.CommMasterDeviceID.ToString(), fanSpeedConfigurationData.CommMasterDeviceID);
                // TotalFanSpeeds and the four speed values are copied unchanged; nothing here
                // checks that the count agrees with which speed values are set.
                colData.Add(FanSpeedConfigurationTableColumns.TotalFanSpeeds.ToString(), fanSpeedConfigurationData.TotalFanSpeeds);
                colData.Add(FanSpeedConfigurationTableColumns.LowSpeed.ToString(), fanSpeedConfigurationData.LowSpeed);
                colData.Add(FanSpeedConfigurationTableColumns.MediumSpeed.ToString(), fanSpeedConfigurationData.MediumSpeed);
                colData.Add(FanSpeedConfigurationTableColumns.MediumHighSpeed.ToString(), fanSpeedConfigurationData.MediumHighSpeed);
                colData.Add(FanSpeedConfigurationTableColumns.HighSpeed.ToString(), fanSpeedConfigurationData.HighSpeed);
            }

            // Holds twelve entries for a matching object and none otherwise.
            return colData;
        }
    }
}
