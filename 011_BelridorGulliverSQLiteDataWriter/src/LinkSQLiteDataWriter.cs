/*
 * Turns LinkData into a dictionary for LinkTable, keyed by LinkTableColumns member names and
 * filled from the link's properties. The SQLiteTable and GetDataDictionary overrides are this
 * class's whole contribution to SQLiteDataWriterBase. Instance lazily creates the one writer that
 * all callers share. Non-link input or null produces an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LinkSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class LinkSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the LinkSQLiteDataWriter
        /// </summary>
        private static LinkSQLiteDataWriter instance;

        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static object objectLock = new object();

        /// <summary>
        /// Gets the Singleton instance of the LinkSQLiteDataWriter
        /// </summary>
        public static LinkSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer exists, this check returns it without locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Second check under the lock; without it, two threads arriving together
                        // could each create a writer.
                        if (instance == null)
                        {
                            instance = new LinkSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overrides SQLiteDataWriterBase.SQLiteTable
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Every link dictionary is meant for LinkTable.
                return SQLiteDBInfo.SQLiteTables.Link;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with LinkTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A new dictionary per call, so results from different links never mix.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // Null and other types fail the is test, which leaves the dictionary empty.
            if (dataObject is LinkData)
            {
                LinkData data = dataObject as LinkData;

                // Keys are enum member names, e.g. LinkTableColumns.ParentID becomes "ParentID"; a
                // repeated key would make Add throw.
                dataDictionary.Add(LinkTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(LinkTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(LinkTableColumns.ParentType.ToString(), data.ParentType);

                dataDictionary.Add(LinkTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(LinkTableColumns.SortOrder.ToString(), data.SortOrder);
                dataDictionary.Add(LinkTableColumns.LinkInfoID.ToString(), data.LinkInfoId);

                dataDictionary.Add(LinkTableColumns.LinkType.ToString(), data.LinkType);
                // Link numbering, address limits, subnet, repeater count and refresh rate are
                // copied straight through; no range is checked here.
                dataDictionary.Add(LinkTableColumns.ProcessorLinkNumber.ToString(), data.ProcessorLinkNumber);
                dataDictionary.Add(LinkTableColumns.MaxNumberOfAddressesOnLink.ToString(), data.MaxNumberOfAddressesOnLink);
                dataDictionary.Add(LinkTableColumns.SubnetAddress.ToString(), data.SubnetAddress);
                dataDictionary.Add(LinkTableColumns.SubnetChannel.ToString(), data.SubnetChannel);
                dataDictionary.Add(LinkTableColumns.NumberOfRepeaters.ToString(), data.NumberOfRepeaters);
                dataDictionary.Add(LinkTableColumns.MaximumDeviceNumber.ToString(), data.MaximumDeviceNumber);
                dataDictionary.Add(LinkTableColumns.LinkRefreshRate.ToString(), data.LinkRefreshRate);
                dataDictionary.Add(LinkTableColumns.Xid.ToString(), data.Xid);
                // RefOwnerID and RefOwnerType are stored as a pair alongside ParentID and
                // ParentType, each taken directly from the object.
                dataDictionary.Add(LinkTableColumns.RefOwnerID.ToString(), data.RefOwnerID);
                dataDictionary.Add(LinkTableColumns.RefOwnerType.ToString(), data.RefOwnerType);
            }

            // Seventeen entries for a link, none for anything else.
            return dataDictionary;
        }
    }
}
