/*
 * Maps a weather manager record into a row for the NloWeatherManager table. The row holds the
 * optimizer the record belongs to, the minimum cloud coverage counted as cloudy, and the
 * future-hours setting for activating the cloudy state.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataWriters.DataWriter;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Declares no Instance or lock of its own. It passes its own type to
    /// SQLiteDataWriterBaseWithInstance as the type argument.
    /// </summary>
    public class NloWeatherManagerSQLiteDataWriter: SQLiteDataWriterBaseWithInstance<NloWeatherManagerSQLiteDataWriter>
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalLightOptimizerWeatherManager; } }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null input or another record type produces an empty dictionary.
            NloWeatherManagerData nloWeatherManagerData = dataObject as NloWeatherManagerData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (nloWeatherManagerData != null)
            {
                dictionary.Add(NloWeatherManagerTableColumns.ObjectID.ToString(), nloWeatherManagerData.ObjectID);
                dictionary.Add(NloWeatherManagerTableColumns.NaturalLightOptimizerID.ToString(), nloWeatherManagerData.NaturalLightOptimizerID);
                dictionary.Add(NloWeatherManagerTableColumns.MinCloudCoverageForCloudy.ToString(), nloWeatherManagerData.MinCloudCoverageForCloudy);
                dictionary.Add(NloWeatherManagerTableColumns.FutureHoursToActivateCloudy.ToString(), nloWeatherManagerData.FutureHoursToActivateCloudy);
            }
            return dictionary;
        }
    }
}
