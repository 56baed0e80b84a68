/*
 * Numbers link columns; LinkType and ProcessorLinkNumber sit at 3 and 4 inside the shared block,
 * so Etag is 5 and SortOrder 6, and RefOwnerType ends at 17.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LinkTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        LinkType,
        ProcessorLinkNumber,
        Etag,
        SortOrder,
        LinkInfoID,
        MaxNumAddressesOnLink,
        SubnetAddress,
        SubnetChannel,
        NumRepeaters,
        MaxDeviceNumber,
        LinkRefreshRate,
        CoprocImageTypeOverride,
        ExtendedObjectID,
        RefOwnerID,
        RefOwnerType,
        // named by 011's writers
        MaxNumberOfAddressesOnLink,
        NumberOfRepeaters,
        MaximumDeviceNumber,
        Xid
    }
}
