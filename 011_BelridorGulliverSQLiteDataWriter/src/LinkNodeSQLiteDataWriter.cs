/*
 * Maps a LinkNodeData object onto LinkNodeTable. The SQLiteTable override names the table, and
 * GetDataDictionary fills a dictionary whose keys are LinkNodeTableColumns member names and whose
 * values are the node's properties. Instance lazily creates the one writer that all callers share.
 * Input of another type, or null, returns an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LinkNodeSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class LinkNodeSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the LinkNodeSQLiteDataWriter
        /// </summary>
        private static LinkNodeSQLiteDataWriter instance;
        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();
        /// <summary>
        /// Gets the Singleton instance of the LinkNodeSQLiteDataWriter
        /// </summary>
        public static LinkNodeSQLiteDataWriter Instance
        {
            get
            {
                // Skips the lock once the writer has been created.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Rechecked inside the lock so that concurrent first callers end up with
                        // the same writer.
                        if (instance == null)
                        {
                            instance = new LinkNodeSQLiteDataWriter();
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
                // Every link-node dictionary is meant for LinkNodeTable.
                return SQLiteDBInfo.SQLiteTables.LinkNode;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with LinkNodeTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast turns a wrong type or a null into a null reference instead of throwing.
            LinkNodeData data = dataObject as LinkNodeData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // Only a real LinkNodeData fills the dictionary; otherwise the empty one is returned.
            if (data != null)
            {
                // Add throws if a key repeats, so each LinkNodeTableColumns member may be used
                // only once.
                dataDictionary.Add(LinkNodeTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(LinkNodeTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(LinkNodeTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(LinkNodeTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(LinkNodeTableColumns.SortOrder.ToString(), data.SortOrder);
                dataDictionary.Add(LinkNodeTableColumns.LinkType.ToString(), data.LinkType);
                dataDictionary.Add(LinkNodeTableColumns.LinkNodeNumber.ToString(), data.LinkNodeNumber);
                // The key text comes from the enum member's name, so renaming
                // LinkNodeTableColumns.ModelnfoId would change the column name that is written.
                dataDictionary.Add(LinkNodeTableColumns.ModelnfoId.ToString(), data.ModelnfoId);
                dataDictionary.Add(LinkNodeTableColumns.RefLinkID.ToString(), data.RefLinkId);
                // AddressOnLink is passed through unchanged; this writer does not check it against
                // any link limit.
                dataDictionary.Add(LinkNodeTableColumns.AddressOnLink.ToString(), data.AddressOnLink);
                dataDictionary.Add(LinkNodeTableColumns.LinkNodeType.ToString(), data.LinkNodeType);
                dataDictionary.Add(LinkNodeTableColumns.Xid.ToString(), data.Xid);
            }
            // Twelve entries for a link node, none for anything else.
            return dataDictionary;
        }
    }
}
