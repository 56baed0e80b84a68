/*
 * Numbers integration-device columns; members 0 to 23 match EnclosureDeviceTableColumns, then
 * Notes 24 and the connection settings from IPAddress at 25 to IntegrationDeviceConnectionTypeID
 * at 37.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationDeviceTableColumns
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
        Notes,
        IPAddress,
        PortNumber,
        PortNumberForProcessor,
        RefCommandSet,
        InterMessageDelay,
        ProcessorObjectID,
        /// <summary>
        /// Login and Password sit at 31 and 32 here but at 0 and 1 in IntegrationPortTableColumns.
        /// </summary>
        Login,
        Password,
        DriverVersion,
        CommunicationMode,
        BaudRate,
        Parity,
        IntegrationDeviceConnectionTypeID,
        // named by 011's writers
        Id,
        ProcessorNumberSystem
    }
}
