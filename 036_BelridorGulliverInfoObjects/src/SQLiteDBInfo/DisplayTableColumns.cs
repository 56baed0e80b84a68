/*
 * Numbers display-record columns from zero: the eight shared leading members take 0 to 7, so
 * DisplayType is 8 and RefLedID 11.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DisplayTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,       
            DisplayType,
            SetPointDisplayTimeout,
            DisplayTemperature,
            RefLedID
    }
}
