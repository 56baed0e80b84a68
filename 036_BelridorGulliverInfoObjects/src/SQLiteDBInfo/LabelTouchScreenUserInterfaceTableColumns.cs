/*
 * Numbers label columns: the eight shared device members at 0 to 7, LabelText 8,
 * PositionInTemplate 9.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LabelTouchScreenUserInterfaceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        LabelText,
        PositionInTemplate,
        // named by 011's writers
        Id
    };
}
