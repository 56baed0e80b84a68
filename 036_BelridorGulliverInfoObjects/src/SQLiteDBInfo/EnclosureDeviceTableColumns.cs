/*
 * Numbers enclosure-device columns; members 0 to 23, ObjectID through BACnetID, match
 * IntegrationDeviceTableColumns position for position.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum EnclosureDeviceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        Name,
        ModelInfoID,
        SerialNumber,
        ProgrammingID,
        System,
        ProcessorNumberOnSystem,
        LinkNumberOnProc,
        RfDeviceSlot,
        SerialNumberState,
        HardwareRevision,
        ModelIsLocked,
        CommunicationsMasterDeviceID,
        CommunicationsMasterDeviceType,
        NumComponents,
        DeviceType,
        DeviceClass,
        ManualProgrammed,
        BACnetID,
        /// <summary>
        /// Past 23 the lists diverge: Position takes 24 and Notes 25, whereas
        /// IntegrationDeviceTableColumns puts Notes at 24.
        /// </summary>
        Position,
        Notes, 
        PowerSupplyOutputAssignedToID,
        OrderOnCommunicationLink,
        IsSceneSaveEnabled,
        // named by 011's writers
        DeviceName
    }
}
