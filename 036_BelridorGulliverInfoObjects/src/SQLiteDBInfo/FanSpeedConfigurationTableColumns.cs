/*
 * Numbers fan-speed columns; ExtendedObjectID sits at 1 and there is no Etag or SortOrder, so
 * HighLevel is 11.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum FanSpeedConfigurationTableColumns
    {
        ObjectID,
        ExtendedObjectID,
        ParentID,
        ParentType,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        TotalFanSpeeds,
        LowLevel,
        MediumLevel,
        MediumHighLevel,
        HighLevel,
        // named by 011's writers
        Xid,
        ComponentType,
        ComponentNumber,
        LowSpeed,
        MediumSpeed,
        MediumHighSpeed,
        HighSpeed
    }
}
