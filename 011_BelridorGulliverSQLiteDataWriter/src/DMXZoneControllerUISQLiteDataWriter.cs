/*
 * Extends the zone controller UI writer for DMX controllers. It keeps every column the base map
 * produces, appends the DMX channel number and the slider low-end type, and targets the DMX UI
 * table, with one lazily created shared instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DMXZoneControllerUISQLiteDataWriter : ZoneControllerUserInterfaceSQLiteDataWriter
    {
        private static DMXZoneControllerUISQLiteDataWriter instance;
        public static DMXZoneControllerUISQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Locks on the base class's objectLock, so creating this singleton is
                    // serialized with any other code that locks that object. The inner check stops
                    // a second waiting thread from building another instance.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DMXZoneControllerUISQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.DmxZoneControllerUi;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Base entries come first. Add throws ArgumentException if the base already used
            // either key added below.
            Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

            DMXZoneControllerUIData dataObjectConverted = dataObject as DMXZoneControllerUIData;
            if (dataObjectConverted != null)
            {
                dataDictionary.Add(SQLiteDBInfo.DMXZoneControllerUITableColumns.DMX_Channel_Number.ToString(), dataObjectConverted.DmxChannelNumber);
                dataDictionary.Add(SQLiteDBInfo.DMXZoneControllerUITableColumns.SliderLowEndType.ToString(), dataObjectConverted.SliderLowEndType);
            }

            return dataDictionary;
        }
    }
}
