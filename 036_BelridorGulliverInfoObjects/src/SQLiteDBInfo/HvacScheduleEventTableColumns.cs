/*
 * Numbers schedule-event columns: EventMinute 9, HeatSetPoint 10 and CoolSetPoint 11, not the 2
 * and 3 of the system-mode enum.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacScheduleEventTableColumns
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
        EventMinute,
        HeatSetPoint,
        CoolSetPoint,
        EventEnabled,
        HardwareEventIndex,
        HvacScheduleEventInfoID,
        // named by 011's writers
        ID
    }
}
