/*
 * Turns a PegasusLinkData record into a map from column name to value for the PegasusLink table,
 * and exposes one shared writer that is created on first use. Callers reach the writer through
 * Instance. SQLiteTable names the target table, and GetDataDictionary supplies the values, keyed
 * by the names of the PegasusLinkTableColumns enum members.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PegasusLinkSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The writer is created on first read. The outer null test skips the lock once the writer
        /// exists. The inner test stops a thread that was waiting on the lock from building a
        /// second writer.
        /// </summary>
        public static PegasusLinkSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PegasusLinkSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Guards only the first creation of instance and is not held while data is mapped.
        /// </summary>
        private static readonly object objectLock = new object();
        private static PegasusLinkSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PegasusLink; }
        }

        /// <summary>
        /// A dataObject that is null or is not a PegasusLinkData yields an empty map rather than an
        /// exception. Each key is the enum member's name, so renaming a member renames the column
        /// it writes to. Add throws on a repeated key, so each column can appear only once.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            PegasusLinkData data = dataObject as PegasusLinkData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.ObjectID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.LinkType.ToString(), data.LinkType);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.ProcessorLinkNumber.ToString(), data.ProcessorLinkNumber);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.SortOrder.ToString(), data.SortOrder);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.LinkInfoID.ToString(), data.LinkInfoID);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.Channel.ToString(), data.Channel);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.PANID.ToString(), data.PanID);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.ExtendedPANID.ToString(), data.ExtendedPanId);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.NetworkName.ToString(), data.NetworkName);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.NetworlorneRenKey.ToString(), data.NetworlorneRenKey);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.Xid.ToString(), data.Xid);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.RefOwnerID.ToString(), data.RefOwnerID);
                dict.Add(SQLiteDBInfo.PegasusLinkTableColumns.RefOwnerType.ToString(), data.RefOwnerType);
            }
            return dict;
        }
    }
}
