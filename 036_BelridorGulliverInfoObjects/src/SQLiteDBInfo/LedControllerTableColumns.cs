/*
 * Numbers LED-controller columns; ExtendedObjectID at 1 moves the device members to 6 to 8, and
 * each flash has its off time before its on time, at 12 to 15.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LedControllerTableColumns
    {
        ObjectID,
        ExtendedObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        DefaultNightlightIntensity,
        DefaultStatusOnIntensity,
        FakeFeedbackTime,
        FlashOneOffTime,
        FlashOneOnTime,
        FlashTwoOffTime,
        FlashTwoOnTime,
        ModelInfoID,
        // named by 011's writers
        Id,
        XId
    }
}
