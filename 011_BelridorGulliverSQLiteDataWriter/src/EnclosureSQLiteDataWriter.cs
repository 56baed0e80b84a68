/*
 * Converts an EnclosureData object into the Enclosure table's column-name to value dictionary,
 * using one shared writer that Instance creates on first request. SQLiteTable names the Enclosure
 * table. GetDataDictionary fills the columns from the object's properties, several of which have a
 * different name from their column. Input that is null or not an EnclosureData gives an empty
 * dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class EnclosureSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The single writer, assigned only once, inside the lock in Instance.
        /// </summary>
        private static EnclosureSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static EnclosureSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Two null checks surround the lock: the outer one avoids locking after
                    // creation, and the inner one stops a waiting thread from creating a second
                    // writer.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new EnclosureSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Enclosure; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A failed as cast gives null, so no columns are added for such input.
            EnclosureData enclosure = dataObject as EnclosureData;
            var dictionary = new Dictionary<string, object>();
            if (enclosure != null)
            {
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.ObjectID.ToString(), enclosure.ObjectID);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.ParentID.ToString(), enclosure.ParentID);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.ParentType.ToString(), enclosure.ParentType);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.Etag.ToString(), enclosure.Etag);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.SortOrder.ToString(), enclosure.SortOrder);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.ModelInfoID.ToString(), enclosure.ModelInfoId);
                // Some columns take their values from differently named properties: PanelName from
                // Name, EnclosedFeederName from Feeder, and SystemInfoId from DesktopServerInfoId.
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.PanelName.ToString(), enclosure.Name);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.ColorInfoID.ToString(), enclosure.ColorInfoId);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.PowerPanelInfoID.ToString(), enclosure.PowerPanelInfoId);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.EnclosedFeederName.ToString(), enclosure.Feeder);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.SystemInfoId.ToString(), enclosure.DesktopServerInfoId);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.MaxLoadsSupported.ToString(), enclosure.MaxLoadsSupported);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.ModelNumber.ToString(), enclosure.ModelNumber);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.PowerPanelFeedType.ToString(), enclosure.PowerPanelFeedType);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.PowerPanelFeed.ToString(), enclosure.PowerPanelFeed);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.FeedSize.ToString(), enclosure.FeedSize);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.CustomBreakerSize.ToString(), enclosure.CustomBreakerSize);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.TotalLinksSupported.ToString(), enclosure.TotalLinksSupported);
                // Electrical values such as AICRating, SCCR, Voltage and AlternateWiringVoltage
                // are copied unchanged; no unit conversion or range check happens here.
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.AicRating.ToString(), enclosure.AICRating);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.Sccr.ToString(), enclosure.SCCR);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.IsNemaRated.ToString(), enclosure.IsNemaRated);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.Voltage.ToString(), enclosure.Voltage);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.AlternateWiringVoltage.ToString(), enclosure.AlternateWiringVoltage);
                dictionary.Add(SQLiteDBInfo.EnclosureTableColumns.AssociatedTemplateID.ToString(), enclosure.AssociatedTemplateId);
            }
            // Holds 24 entries for an EnclosureData and none otherwise.
            return dictionary;
        }
    }
}
