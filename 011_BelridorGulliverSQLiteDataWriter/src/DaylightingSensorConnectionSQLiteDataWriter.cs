/*
 * Extends the general sensor connection mapping with four daylighting-specific columns for the
 * daylighting sensor connection table. GetDataDictionary first takes the dictionary the parent
 * writer builds from the same object. It then appends the light feedback setting, reporting rate,
 * scaling factor and calibration flag.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaylightingSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
    {
        private static readonly object objectLock = new object();

        public DaylightingSensorConnectionSQLiteDataWriter()
        {
        }

        private static DaylightingSensorConnectionSQLiteDataWriter instance = null;
        /// <summary>
        /// The new modifier hides the parent's static Instance. Code typed against this class gets
        /// this singleton, while code naming the parent class still gets the parent's.
        /// </summary>
        public static new DaylightingSensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaylightingSensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Replaces the parent's table identifier with the daylighting sensor connection table.
        /// </summary>
        public override Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DaylightingSensorConnection;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            DaylightingSensorConnectionData daylightingSensorConnectionData = dataObject as DaylightingSensorConnectionData;

            // The parent runs first with the same object, so its entries are in the dictionary
            // before these. If the cast above failed, whatever the parent returned is passed back
            // without daylighting columns.
            Dictionary<string, object> propertyValues = base.GetDataDictionary(dataObject);

            if (daylightingSensorConnectionData != null)
            {
                // Dictionary.Add throws on a key the parent already added, so none of these column
                // names may repeat one of the parent's keys.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSensorConnectionTableColumns.FixtureLightFeedbackSetting.ToString(), daylightingSensorConnectionData.FixtureLightFeedbackSetting);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSensorConnectionTableColumns.ReportingRateInSeconds.ToString(), daylightingSensorConnectionData.ReportingRateInSeconds);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSensorConnectionTableColumns.ScalingFactorValue.ToString(), daylightingSensorConnectionData.ScalingFactorValue);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSensorConnectionTableColumns.IsCalibrated.ToString(), daylightingSensorConnectionData.IsCalibrated);
            }

            return propertyValues;
        }
    }
}
