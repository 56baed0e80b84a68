/*
 * Maps a power supply link association to the PowerSupplyLinkAssociation table and exposes one
 * shared writer through Instance. GetDataDictionary reads a PowerSupplyLinkAssociationData and
 * returns a map keyed by PowerSupplyLinkAssociationTableColumns member names. The map holds the
 * usual identity columns plus the association identifier, the name and the ID of the link it is
 * assigned to.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;


namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PowerSupplyLinkAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {
        public static PowerSupplyLinkAssociationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PowerSupplyLinkAssociationSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PowerSupplyLinkAssociationSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PowerSupplyLinkAssociation; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or another record type leaves data null, and an empty map is returned.
            PowerSupplyLinkAssociationData data = dataObject as PowerSupplyLinkAssociationData;
            var dict = new Dictionary<string, object>();
            if (data != null)
            {
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.ObjectID.ToString(), data.ObjectID);
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.ParentID.ToString(), data.ParentID);
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.ParentType.ToString(), data.ParentType);
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.Etag.ToString(), data.Etag);
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.SortOrder.ToString(), data.SortOrder);
                // LinkAssociationIdentifier and LinkAssignedToID are separate values, each copied
                // into its own column. The writer does not check that the assigned ID points at an
                // existing link.
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.LinkAssociationIdentifier.ToString(), data.LinkAssociationIdentifier);
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.Name.ToString(), data.Name);
                dict.Add(SQLiteDBInfo.PowerSupplyLinkAssociationTableColumns.LinkAssignedToID.ToString(), data.LinkAssignedToID);
            }
            return dict;
        }
    }
}
