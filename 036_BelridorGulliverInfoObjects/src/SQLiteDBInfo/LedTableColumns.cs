/*
 * Numbers LED columns; ExtendedObjectID at 1 puts CommMasterDeviceID at 8, StatusOnIntensity
 * precedes NightlightIntensity at 9 and 10, the reverse of the controller enum, and LedType ends
 * at 17.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LedTableColumns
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
        StatusOnIntensity,
        NightlightIntensity,
        LedNumber,
        LedInfoID,
        LedNumberOnLink,
        ActiveLedState,
        InactiveLedState,
        RefProgModelID,
        LedType,
        // named by 011's writers
        ComponentNumberInCommunicationsMaster,
        CommunicationsMasterDeviceID,
        ProgrammingModelID,
        Xid
    }
}
