/*
 * Extends the switch-leg controller mapping to controllers with channels. It starts from the
 * parent writer's dictionary, adds the channel count, channels A to C and a custom sort order, and
 * drops the Tap entry; SQLiteTable points the result at the ChannelSwitchLegController table.
 * Instance holds this class's own lazily created writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ChannelSwitchLegControllerSQLiteDataWriter : SwitchLegControllerSQLiteDataWriter
    {
        private static readonly object objectLock = new();
        private static ChannelSwitchLegControllerSQLiteDataWriter instance;
        public static ChannelSwitchLegControllerSQLiteDataWriter Instance
        {
            get
            {
                // The outer check avoids the lock on every call after creation, and the inner
                // check keeps two first callers from each creating a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ChannelSwitchLegControllerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.ChannelSwitchLegController; }
        }

		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The parent's dictionary is built for every argument, before the cast. If the object
            // is not a ChannelSwitchLegControllerData, the method returns whatever the parent
            // produced, Tap included.
            Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);
            ChannelSwitchLegControllerData channelSwitchLegControllerData = dataObject as ChannelSwitchLegControllerData;
            if (channelSwitchLegControllerData != null)
            {
                // Add throws ArgumentException if the parent dictionary already holds one of these
                // column names, so the two column sets must not overlap.
                dataDictionary.Add(ChannelSwitchLegControllerTableColumns.NumberOfChannels.ToString(), channelSwitchLegControllerData.NumberOfChannels);
                dataDictionary.Add(ChannelSwitchLegControllerTableColumns.ChannelA.ToString(), channelSwitchLegControllerData.ChannelA);
                dataDictionary.Add(ChannelSwitchLegControllerTableColumns.ChannelB.ToString(), channelSwitchLegControllerData.ChannelB);
                dataDictionary.Add(ChannelSwitchLegControllerTableColumns.ChannelC.ToString(), channelSwitchLegControllerData.ChannelC);
                dataDictionary.Add(ChannelSwitchLegControllerTableColumns.CustomSortOrder.ToString(), channelSwitchLegControllerData.CustomSortOrder);
                //Remove the property inherited from switchleg as it is not used 
                dataDictionary.Remove(SwitchLegControllerTableColumns.Tap.ToString());
            }
            return dataDictionary;
        }
    }
}
