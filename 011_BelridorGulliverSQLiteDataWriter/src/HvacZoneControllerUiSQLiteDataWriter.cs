/*
 * Extends the zone controller user interface writer for HVAC zone controllers and writes to
 * HVAC_ZONE_CONTROLLER_UI. The parent's columns come first, then temperature units and the mode
 * and temperature LED intensities are appended.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HvacZoneControllerUiSQLiteDataWriter : ZoneControllerUserInterfaceSQLiteDataWriter
    {
        private static HvacZoneControllerUiSQLiteDataWriter instance;

        /// <summary>
        /// First-time creation locks on the parent class's objectLock instead of a lock of its own.
        /// The instance field is still separate from the parent's.
        /// </summary>
        public static new HvacZoneControllerUiSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (ZoneControllerUserInterfaceSQLiteDataWriter.objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HvacZoneControllerUiSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HvacZoneControllerUi; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            HvacZoneControllerUiData data = dataObject as HvacZoneControllerUiData;
            // The cast result, not the original object, is passed to the parent, so an object of
            // another type reaches it as null. The three Add calls need the parent row to lack
            // those keys, because Dictionary.Add throws on a duplicate.
            Dictionary<string, object> dict = base.GetDataDictionary(data);

            if (data != null)
            {
                dict.Add(SQLiteDBInfo.HvacZoneControllerUiTableColumns.TemperatureUnits.ToString(), data.TemperatureUnits);
                dict.Add(SQLiteDBInfo.HvacZoneControllerUiTableColumns.ModeLedIntensity.ToString(), data.ModeLedIntensity);
                dict.Add(SQLiteDBInfo.HvacZoneControllerUiTableColumns.TemperatureLedIntensity.ToString(), data.TemperatureLedIntensity);
            }

            return dict;
        }

    }
}
