/*
 * Adds the infrared preset and control-type columns to the row built by the general
 * sensor-connection writer, for the InfraredSensorConnection table. The parent builds the shared
 * columns first, and this override then adds nine of its own. One lazily built writer of this type
 * is shared.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Derives from the sensor-connection writer, not directly from SQLiteDataWriterBase, so its
    /// rows begin with the parent's columns.
    /// </summary>
    public class InfraredSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
    {
        private static readonly object objectLock = new object();

        /// <summary>
        /// A separate static field from any in the parent, so Instance here always returns this
        /// subtype.
        /// </summary>
        private static InfraredSensorConnectionSQLiteDataWriter instance;

        public static InfraredSensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Second null check under the lock, so threads racing on the first read
                        // share one writer.
                        if (instance == null)
                        {
                            instance = new InfraredSensorConnectionSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        #region Methods

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null when the input is not infrared sensor-connection data; in that case only the
            // parent's columns are returned.
            InfraredSensorConnectionData infraredSensorConnectionData = dataObject as InfraredSensorConnectionData;
            // The parent is called before the type check, so a plain sensor connection still gets
            // its base row. The added keys must differ from the parent's, because Dictionary.Add
            // throws on a duplicate key.
            Dictionary<string, object> infraredSensorConnectionDB = base.GetDataDictionary(dataObject);
            if (infraredSensorConnectionData != null)
            {
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.LightingPresetID.ToString(), infraredSensorConnectionData.LightingPresetID);
                // Several column names differ from their property names: LightingControlType fills
                // LightingInfraredControlType, and the shade-group control and preset types follow
                // the same pattern.
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.LightingInfraredControlType.ToString(), infraredSensorConnectionData.LightingControlType);
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.ShadeGroup1PresetID.ToString(), infraredSensorConnectionData.ShadeGroup1PresetID);
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.ShadeGroupOneInfraredControlType.ToString(), infraredSensorConnectionData.ShadeGroupOneControlType);
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.ShadeGroup2PresetID.ToString(), infraredSensorConnectionData.ShadeGroup2PresetID);
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.ShadeGroupTwoInfraredControlType.ToString(), infraredSensorConnectionData.ShadeGroupTwoControlType);
                // The preset-type columns come after all the ID and control-type pairs, so key
                // insertion order does not group the columns by lighting or shade group.
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.LightingInfraredPresetType.ToString(), infraredSensorConnectionData.LightingPresetType);
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.ShadeGroup1InfraredPresetType.ToString(), infraredSensorConnectionData.ShadeGroup1PresetType);
                infraredSensorConnectionDB.Add(InfraredSensorConnectionTableColumns.ShadeGroup2InfraredPresetType.ToString(), infraredSensorConnectionData.ShadeGroup2PresetType);
            }

            return infraredSensorConnectionDB;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Sends these merged rows to the InfraredSensorConnection table, not to whatever table the
        /// parent names.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IrSensorConnection;

        #endregion Properties
    }
}
