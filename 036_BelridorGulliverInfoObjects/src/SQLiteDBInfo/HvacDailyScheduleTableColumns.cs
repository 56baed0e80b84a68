/*
 * Numbers daily-schedule columns: Name 8, then day flags Sunday to Saturday, so a day's position
 * is 9 plus its offset from Sunday, Wednesday being 12; ScheduleEnabled is 16.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacDailyScheduleTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        Name,
        AssignedToSunday,
        AssignedToMonday,
        AssignedToTuesday,
        AssignedToWednesday,
        AssignedToThursday,
        AssignedToFriday,
        AssignedToSaturday,
        ScheduleEnabled
    }
}
