/*
 * Reads one wireless link node row and copies its parent link and addressing data into a pending
 * modification. An Add carries only the unicast IPv6 address, under its TKSTR id. An Edit carries
 * the address plus the on-link address, ETag, EUI64, joiner credentials, node number, link id,
 * sort order and extended object id. Other actions set the parent fields and add nothing.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class PegasusLinkNodeSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteTables SQLiteTable => SQLiteTables.PegasusLinkNode;

    public override IList<string> TableColumns => Enum.GetNames(typeof(PegasusLinkNodeTableColumns));

    public PegasusLinkNodeSQLiteDataReader(uint systemId) : base(systemId) { }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new PegasusLinkNodeDBData(reader);
    }

    /// <summary>
    /// The parent id and type are copied for every action once the row exists; an object id with no
    /// row leaves the modification as it was.
    /// </summary>
    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is PegasusLinkNodeDBData pegasusLinkNodeDBData)
        {
            databaseModificationsDBData.ParentID = pegasusLinkNodeDBData.ParentID;
            databaseModificationsDBData.ParentType = pegasusLinkNodeDBData.ParentType;
            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                case DatabaseUpdateActions.Insert:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.UnicastIPv6AddressTKSTR, pegasusLinkNodeDBData.UnicastIPv6Address);
                    break;
                case DatabaseUpdateActions.Update:
                    // Edit uses the plain UnicastIPv6Address id, not the TKSTR id used for Add.
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.UnicastIPv6Address, pegasusLinkNodeDBData.UnicastIPv6Address);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.AddressOnLink, pegasusLinkNodeDBData.AddressOnLink);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.ETag, pegasusLinkNodeDBData.Etag);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.EUI64, pegasusLinkNodeDBData.EUI64);
                    // Joiner credentials are passed through as read from the row, with no
                    // conversion here.
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.JoinerCredentials, pegasusLinkNodeDBData.JoinerCredentials);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.LinkNodeNumber, pegasusLinkNodeDBData.LinkNodeNumber);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.PegasusLinkID, pegasusLinkNodeDBData.PegasusLinkID);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.SortOrder, pegasusLinkNodeDBData.SortOrder);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.ExtendedObjectID, pegasusLinkNodeDBData.ExtendedObjectID);
                    break;
            }
        }
    }
}
