using Belridor.Gulliver.DataProviderObjects.DataObject;
/*
 * Turns a network link node record into a row for the GreenPhyLinkNode table. Instance lazily
 * creates one writer to share, SQLiteTable names the table, and GetDataDictionary maps the node's
 * identity, parent link, sort order, link node number, link ID, address on the link and MAC
 * address to column keys for SQLiteDataWriterBase.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GreenPhyLinkNodeSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static GreenPhyLinkNodeSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        /// <summary>
        /// This constructor is public, so other instances can exist besides the shared one.
        /// </summary>
        public GreenPhyLinkNodeSQLiteDataWriter() : base() 
        { 
        }

        public static GreenPhyLinkNodeSQLiteDataWriter Instance
        {
            get
            {
                // The lock is entered only while no writer exists. The repeated check inside it
                // keeps two threads from both creating one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GreenPhyLinkNodeSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.GreenPhyLinkNode; }
        }

        /// <summary>
        /// IDataObject is fully qualified because this file imports the DataObject sub-namespace
        /// instead of DataProviderObjects itself.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(Belridor.Gulliver.DataProviderObjects.IDataObject dataObject)
        {
            // A null input or a record of another type gives an empty dictionary.
            GreenPhyLinkNodeData data = dataObject as GreenPhyLinkNodeData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                dictionary.Add(GreenPhyLinkNodeTableColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(GreenPhyLinkNodeTableColumns.ParentID.ToString(), data.ParentID);
                dictionary.Add(GreenPhyLinkNodeTableColumns.ParentType.ToString(), data.ParentType);
                dictionary.Add(GreenPhyLinkNodeTableColumns.Etag.ToString(), data.Etag);
                dictionary.Add(GreenPhyLinkNodeTableColumns.SortOrder.ToString(), data.SortOrder);
                dictionary.Add(GreenPhyLinkNodeTableColumns.LinkNodeNumber.ToString(), data.LinkNodeNumber);
                dictionary.Add(GreenPhyLinkNodeTableColumns.LinkID.ToString(), data.LinkID);
                // AddressOnLink and MACAddress go in as the record holds them. Nothing here checks
                // their format or uniqueness.
                dictionary.Add(GreenPhyLinkNodeTableColumns.AddressOnLink.ToString(), data.AddressOnLink);
                dictionary.Add(GreenPhyLinkNodeTableColumns.MACAddress.ToString(), data.MACAddress);
            }
            return dictionary;
        }
    }
}
