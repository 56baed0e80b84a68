/*
 * Builds the five-column row for the BacklightIntensity_Parameter table from a
 * BacklightIntensityParameterData. The row holds the object ID, the component number, and the
 * property's size, type and value. The filled map is returned straight from a collection
 * initializer, and a fresh empty map is returned otherwise.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class BacklightIntensityParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static BacklightIntensityParameterSQLiteDataWriter instance = null;

        /// <summary>
        /// Lazily creates one shared writer. The lock is taken only while instance is still null.
        /// </summary>
        public static BacklightIntensityParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new BacklightIntensityParameterSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.BacklightIntensity_Parameter; } }

        protected override System.Collections.Generic.Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {

            // Null or a different data type gives null, which leads to the empty map at the end.
            var backlightIntensityParameterData = dataObject as BacklightIntensityParameterData;

            if (backlightIntensityParameterData != null)
            {
                // The initializer calls Add for each pair, so a repeated column key would throw
                // here just as an explicit Add call would.
                return new Dictionary<string, object>
                {
                    {SQLiteDBInfo.BacklightIntensityParamTableColumns.ClientDeviceId.ToString(), backlightIntensityParameterData.ObjectID},
                    {SQLiteDBInfo.BacklightIntensityParamTableColumns.ComponentNumber.ToString(), backlightIntensityParameterData.ComponentNumber},
                    {SQLiteDBInfo.BacklightIntensityParamTableColumns.PropertySize.ToString(), backlightIntensityParameterData.PropertySize},
                    {SQLiteDBInfo.BacklightIntensityParamTableColumns.PropertyType.ToString(), backlightIntensityParameterData.PropertyType},
                    {SQLiteDBInfo.BacklightIntensityParamTableColumns.PropertyValue.ToString(), backlightIntensityParameterData.PropertyValue}
                };
            }

            // Returned for a null or mismatched input, so callers get an empty map, never null.
            return new Dictionary<string, object>();
        }
    }
}
